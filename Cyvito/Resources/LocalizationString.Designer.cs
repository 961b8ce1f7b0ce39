namespace Cyvito.Resources {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически создан средством StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class LocalizationString {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LocalizationString() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Cyvito.Resources.LocalizationString", typeof(LocalizationString).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AboutPage_InstallIdText1 {
            get {
                return ResourceManager.GetString("AboutPage_InstallIdText1", resourceCulture);
            }
        }
        
        public static string AboutPage_MobilePublicOfferLink {
            get {
                return ResourceManager.GetString("AboutPage_MobilePublicOfferLink", resourceCulture);
            }
        }
        
        public static string AboutPage_PublicOfferLink {
            get {
                return ResourceManager.GetString("AboutPage_PublicOfferLink", resourceCulture);
            }
        }
        
        public static string AboutPage_Title {
            get {
                return ResourceManager.GetString("AboutPage_Title", resourceCulture);
            }
        }
        
        public static string AboutPage_TutorialLink {
            get {
                return ResourceManager.GetString("AboutPage_TutorialLink", resourceCulture);
            }
        }
        
        public static string AboutPage_VersionText {
            get {
                return ResourceManager.GetString("AboutPage_VersionText", resourceCulture);
            }
        }
        
        public static string AccountPage_DialogTitle {
            get {
                return ResourceManager.GetString("AccountPage_DialogTitle", resourceCulture);
            }
        }
        
        public static string AccountPage_NewPasswordPlaceholder {
            get {
                return ResourceManager.GetString("AccountPage_NewPasswordPlaceholder", resourceCulture);
            }
        }
        
        public static string AccountPage_OldPasswordPlaceholder {
            get {
                return ResourceManager.GetString("AccountPage_OldPasswordPlaceholder", resourceCulture);
            }
        }
        
        public static string AccountPage_PasswordConfirmPlaceholder {
            get {
                return ResourceManager.GetString("AccountPage_PasswordConfirmPlaceholder", resourceCulture);
            }
        }
        
        public static string AccountPage_SaveButtonText {
            get {
                return ResourceManager.GetString("AccountPage_SaveButtonText", resourceCulture);
            }
        }
        
        public static string AccountPage_Title {
            get {
                return ResourceManager.GetString("AccountPage_Title", resourceCulture);
            }
        }
        
        public static string AccountPage_UpdateBarcodeButtonText {
            get {
                return ResourceManager.GetString("AccountPage_UpdateBarcodeButtonText", resourceCulture);
            }
        }
        
        public static string AddIdentifierPage_EnterCheckCode {
            get {
                return ResourceManager.GetString("AddIdentifierPage_EnterCheckCode", resourceCulture);
            }
        }
        
        public static string AddIdentifierPage_ExpireDateLabel {
            get {
                return ResourceManager.GetString("AddIdentifierPage_ExpireDateLabel", resourceCulture);
            }
        }
        
        public static string AddIdentifierPage_ExpireMonthSelector {
            get {
                return ResourceManager.GetString("AddIdentifierPage_ExpireMonthSelector", resourceCulture);
            }
        }
        
        public static string AddIdentifierPage_ExpireYearSelector {
            get {
                return ResourceManager.GetString("AddIdentifierPage_ExpireYearSelector", resourceCulture);
            }
        }
        
        public static string AddIdentifierPage_IdentifierNumberLabel {
            get {
                return ResourceManager.GetString("AddIdentifierPage_IdentifierNumberLabel", resourceCulture);
            }
        }
        
        public static string AddIdentifierPage_IdentifierTypeLabel {
            get {
                return ResourceManager.GetString("AddIdentifierPage_IdentifierTypeLabel", resourceCulture);
            }
        }
        
        public static string AddIdentifierPage_IdentifierTypeSelector {
            get {
                return ResourceManager.GetString("AddIdentifierPage_IdentifierTypeSelector", resourceCulture);
            }
        }
        
        public static string AddIdentifierPage_NoAvailableIds {
            get {
                return ResourceManager.GetString("AddIdentifierPage_NoAvailableIds", resourceCulture);
            }
        }
        
        public static string AddIdentifierPage_SaveButtonText {
            get {
                return ResourceManager.GetString("AddIdentifierPage_SaveButtonText", resourceCulture);
            }
        }
        
        public static string AddIdentifierPage_Title {
            get {
                return ResourceManager.GetString("AddIdentifierPage_Title", resourceCulture);
            }
        }
        
        public static string AddRoamingRegionPage_PriceMessage {
            get {
                return ResourceManager.GetString("AddRoamingRegionPage_PriceMessage", resourceCulture);
            }
        }
        
        public static string AddRoamingRegionPage_Title {
            get {
                return ResourceManager.GetString("AddRoamingRegionPage_Title", resourceCulture);
            }
        }
        
        public static string ApplePayAddIdWarning {
            get {
                return ResourceManager.GetString("ApplePayAddIdWarning", resourceCulture);
            }
        }
        
        public static string AttentionText {
            get {
                return ResourceManager.GetString("AttentionText", resourceCulture);
            }
        }
        
        public static string BuyService_StepOne_Page_Title {
            get {
                return ResourceManager.GetString("BuyService_StepOne_Page_Title", resourceCulture);
            }
        }
        
        public static string BuyService_StepTwo_Page_Title {
            get {
                return ResourceManager.GetString("BuyService_StepTwo_Page_Title", resourceCulture);
            }
        }
        
        public static string BuyServicePage_BuyButton {
            get {
                return ResourceManager.GetString("BuyServicePage_BuyButton", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_AddTicket {
            get {
                return ResourceManager.GetString("BuyTicketPage_AddTicket", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_BankCard {
            get {
                return ResourceManager.GetString("BuyTicketPage_BankCard", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_CantSpendSoMuch {
            get {
                return ResourceManager.GetString("BuyTicketPage_CantSpendSoMuch", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_CartTitle {
            get {
                return ResourceManager.GetString("BuyTicketPage_CartTitle", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_CartTitle2 {
            get {
                return ResourceManager.GetString("BuyTicketPage_CartTitle2", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_Checkout {
            get {
                return ResourceManager.GetString("BuyTicketPage_Checkout", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_DestinationTitle {
            get {
                return ResourceManager.GetString("BuyTicketPage_DestinationTitle", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_DestinationTitle2 {
            get {
                return ResourceManager.GetString("BuyTicketPage_DestinationTitle2", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_FareTitle {
            get {
                return ResourceManager.GetString("BuyTicketPage_FareTitle", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_FareTitle2 {
            get {
                return ResourceManager.GetString("BuyTicketPage_FareTitle2", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_LineTitle {
            get {
                return ResourceManager.GetString("BuyTicketPage_LineTitle", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_LineTitle2 {
            get {
                return ResourceManager.GetString("BuyTicketPage_LineTitle2", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_NotEnoughMoney {
            get {
                return ResourceManager.GetString("BuyTicketPage_NotEnoughMoney", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_OriginTitle {
            get {
                return ResourceManager.GetString("BuyTicketPage_OriginTitle", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_OriginTitle2 {
            get {
                return ResourceManager.GetString("BuyTicketPage_OriginTitle2", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_PaymentError {
            get {
                return ResourceManager.GetString("BuyTicketPage_PaymentError", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_PaymentMethodTitle {
            get {
                return ResourceManager.GetString("BuyTicketPage_PaymentMethodTitle", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_PaymentMethodTitle2 {
            get {
                return ResourceManager.GetString("BuyTicketPage_PaymentMethodTitle2", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_PaymentTitle {
            get {
                return ResourceManager.GetString("BuyTicketPage_PaymentTitle", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_ReadyTitle {
            get {
                return ResourceManager.GetString("BuyTicketPage_ReadyTitle", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_RemoveFromBasket {
            get {
                return ResourceManager.GetString("BuyTicketPage_RemoveFromBasket", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_ServiceTitle {
            get {
                return ResourceManager.GetString("BuyTicketPage_ServiceTitle", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_ServiceTitle2 {
            get {
                return ResourceManager.GetString("BuyTicketPage_ServiceTitle2", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_SplitTitle {
            get {
                return ResourceManager.GetString("BuyTicketPage_SplitTitle", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_TariffRoute {
            get {
                return ResourceManager.GetString("BuyTicketPage_TariffRoute", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_TariffRouteTitle2 {
            get {
                return ResourceManager.GetString("BuyTicketPage_TariffRouteTitle2", resourceCulture);
            }
        }
        
        public static string BuyTicketPage_Title {
            get {
                return ResourceManager.GetString("BuyTicketPage_Title", resourceCulture);
            }
        }
        
        public static string Change_Email {
            get {
                return ResourceManager.GetString("Change_Email", resourceCulture);
            }
        }
        
        public static string Change_Language {
            get {
                return ResourceManager.GetString("Change_Language", resourceCulture);
            }
        }
        
        public static string Change_password {
            get {
                return ResourceManager.GetString("Change_password", resourceCulture);
            }
        }
        
        public static string Change_PaymentSource {
            get {
                return ResourceManager.GetString("Change_PaymentSource", resourceCulture);
            }
        }
        
        public static string Change_Theme {
            get {
                return ResourceManager.GetString("Change_Theme", resourceCulture);
            }
        }
        
        public static string ChangePasswordPage_PasswordsAreNotSame {
            get {
                return ResourceManager.GetString("ChangePasswordPage_PasswordsAreNotSame", resourceCulture);
            }
        }
        
        public static string ChangePasswordPage_PasswordsAreSame {
            get {
                return ResourceManager.GetString("ChangePasswordPage_PasswordsAreSame", resourceCulture);
            }
        }
        
        public static string ChangePaymentSourcePage_Fail {
            get {
                return ResourceManager.GetString("ChangePaymentSourcePage_Fail", resourceCulture);
            }
        }
        
        public static string ChangePaymentSourcePage_TurnOffQuestion {
            get {
                return ResourceManager.GetString("ChangePaymentSourcePage_TurnOffQuestion", resourceCulture);
            }
        }
        
        public static string Choose_Id {
            get {
                return ResourceManager.GetString("Choose_Id", resourceCulture);
            }
        }
        
        public static string CloseAccountPage_Accepted {
            get {
                return ResourceManager.GetString("CloseAccountPage_Accepted", resourceCulture);
            }
        }
        
        public static string CloseAcountPage_Title {
            get {
                return ResourceManager.GetString("CloseAcountPage_Title", resourceCulture);
            }
        }
        
        public static string Common_Activated {
            get {
                return ResourceManager.GetString("Common_Activated", resourceCulture);
            }
        }
        
        public static string Common_AddCarAlert {
            get {
                return ResourceManager.GetString("Common_AddCarAlert", resourceCulture);
            }
        }
        
        public static string Common_All {
            get {
                return ResourceManager.GetString("Common_All", resourceCulture);
            }
        }
        
        public static string Common_Amount {
            get {
                return ResourceManager.GetString("Common_Amount", resourceCulture);
            }
        }
        
        public static string Common_Apply {
            get {
                return ResourceManager.GetString("Common_Apply", resourceCulture);
            }
        }
        
        public static string Common_AppNotFound {
            get {
                return ResourceManager.GetString("Common_AppNotFound", resourceCulture);
            }
        }
        
        public static string Common_AreYouSure {
            get {
                return ResourceManager.GetString("Common_AreYouSure", resourceCulture);
            }
        }
        
        public static string Common_AttachPhoto {
            get {
                return ResourceManager.GetString("Common_AttachPhoto", resourceCulture);
            }
        }
        
        public static string Common_Attention {
            get {
                return ResourceManager.GetString("Common_Attention", resourceCulture);
            }
        }
        
        public static string Common_Balance {
            get {
                return ResourceManager.GetString("Common_Balance", resourceCulture);
            }
        }
        
        public static string Common_Barcode {
            get {
                return ResourceManager.GetString("Common_Barcode", resourceCulture);
            }
        }
        
        public static string Common_Basket {
            get {
                return ResourceManager.GetString("Common_Basket", resourceCulture);
            }
        }
        
        public static string Common_Cancel {
            get {
                return ResourceManager.GetString("Common_Cancel", resourceCulture);
            }
        }
        
        public static string Common_CarNumber {
            get {
                return ResourceManager.GetString("Common_CarNumber", resourceCulture);
            }
        }
        
        public static string Common_CartIsEmpty {
            get {
                return ResourceManager.GetString("Common_CartIsEmpty", resourceCulture);
            }
        }
        
        public static string Common_Category {
            get {
                return ResourceManager.GetString("Common_Category", resourceCulture);
            }
        }
        
        public static string Common_Change {
            get {
                return ResourceManager.GetString("Common_Change", resourceCulture);
            }
        }
        
        public static string Common_ChooseDate {
            get {
                return ResourceManager.GetString("Common_ChooseDate", resourceCulture);
            }
        }
        
        public static string Common_ChooseFile {
            get {
                return ResourceManager.GetString("Common_ChooseFile", resourceCulture);
            }
        }
        
        public static string Common_Clear {
            get {
                return ResourceManager.GetString("Common_Clear", resourceCulture);
            }
        }
        
        public static string Common_ClickBuyToPurchase {
            get {
                return ResourceManager.GetString("Common_ClickBuyToPurchase", resourceCulture);
            }
        }
        
        public static string Common_Close {
            get {
                return ResourceManager.GetString("Common_Close", resourceCulture);
            }
        }
        
        public static string Common_Code {
            get {
                return ResourceManager.GetString("Common_Code", resourceCulture);
            }
        }
        
        public static string Common_CompanyNameALVARIX {
            get {
                return ResourceManager.GetString("Common_CompanyNameALVARIX", resourceCulture);
            }
        }
        
        public static string Common_CompanyNameKontron {
            get {
                return ResourceManager.GetString("Common_CompanyNameKontron", resourceCulture);
            }
        }
        
        public static string Common_CompanyNameMPK {
            get {
                return ResourceManager.GetString("Common_CompanyNameMPK", resourceCulture);
            }
        }
        
        public static string Common_CompanyNameOTIgo {
            get {
                return ResourceManager.GetString("Common_CompanyNameOTIgo", resourceCulture);
            }
        }
        
        public static string Common_Concession {
            get {
                return ResourceManager.GetString("Common_Concession", resourceCulture);
            }
        }
        
        public static string Common_Confirm {
            get {
                return ResourceManager.GetString("Common_Confirm", resourceCulture);
            }
        }
        
        public static string Common_Coupon {
            get {
                return ResourceManager.GetString("Common_Coupon", resourceCulture);
            }
        }
        
        public static string Common_DataNotSaved {
            get {
                return ResourceManager.GetString("Common_DataNotSaved", resourceCulture);
            }
        }
        
        public static string Common_Default {
            get {
                return ResourceManager.GetString("Common_Default", resourceCulture);
            }
        }
        
        public static string Common_Dependent {
            get {
                return ResourceManager.GetString("Common_Dependent", resourceCulture);
            }
        }
        
        public static string Common_Document {
            get {
                return ResourceManager.GetString("Common_Document", resourceCulture);
            }
        }
        
        public static string Common_Email {
            get {
                return ResourceManager.GetString("Common_Email", resourceCulture);
            }
        }
        
        public static string Common_EmailIncorrect {
            get {
                return ResourceManager.GetString("Common_EmailIncorrect", resourceCulture);
            }
        }
        
        public static string Common_Error {
            get {
                return ResourceManager.GetString("Common_Error", resourceCulture);
            }
        }
        
        public static string Common_FieldIsIncorrect {
            get {
                return ResourceManager.GetString("Common_FieldIsIncorrect", resourceCulture);
            }
        }
        
        public static string Common_FieldIsMandatory {
            get {
                return ResourceManager.GetString("Common_FieldIsMandatory", resourceCulture);
            }
        }
        
        public static string Common_Finish {
            get {
                return ResourceManager.GetString("Common_Finish", resourceCulture);
            }
        }
        
        public static string Common_FinishParkingQuestion {
            get {
                return ResourceManager.GetString("Common_FinishParkingQuestion", resourceCulture);
            }
        }
        
        public static string Common_From {
            get {
                return ResourceManager.GetString("Common_From", resourceCulture);
            }
        }
        
        public static string Common_FullFare {
            get {
                return ResourceManager.GetString("Common_FullFare", resourceCulture);
            }
        }
        
        public static string Common_GoBack {
            get {
                return ResourceManager.GetString("Common_GoBack", resourceCulture);
            }
        }
        
        public static string Common_GoBarCode {
            get {
                return ResourceManager.GetString("Common_GoBarCode", resourceCulture);
            }
        }
        
        public static string Common_Help {
            get {
                return ResourceManager.GetString("Common_Help", resourceCulture);
            }
        }
        
        public static string Common_History {
            get {
                return ResourceManager.GetString("Common_History", resourceCulture);
            }
        }
        
        public static string Common_Home {
            get {
                return ResourceManager.GetString("Common_Home", resourceCulture);
            }
        }
        
        public static string Common_HowTo {
            get {
                return ResourceManager.GetString("Common_HowTo", resourceCulture);
            }
        }
        
        public static string Common_MainMenu {
            get {
                return ResourceManager.GetString("Common_MainMenu", resourceCulture);
            }
        }
        
        public static string Common_Map {
            get {
                return ResourceManager.GetString("Common_Map", resourceCulture);
            }
        }
        
        public static string Common_Menu {
            get {
                return ResourceManager.GetString("Common_Menu", resourceCulture);
            }
        }
        
        public static string Common_Month {
            get {
                return ResourceManager.GetString("Common_Month", resourceCulture);
            }
        }
        
        public static string Common_More {
            get {
                return ResourceManager.GetString("Common_More", resourceCulture);
            }
        }
        
        public static string Common_Name {
            get {
                return ResourceManager.GetString("Common_Name", resourceCulture);
            }
        }
        
        public static string Common_Next {
            get {
                return ResourceManager.GetString("Common_Next", resourceCulture);
            }
        }
        
        public static string Common_No {
            get {
                return ResourceManager.GetString("Common_No", resourceCulture);
            }
        }
        
        public static string Common_NoElementsInList {
            get {
                return ResourceManager.GetString("Common_NoElementsInList", resourceCulture);
            }
        }
        
        public static string Common_NoTickets {
            get {
                return ResourceManager.GetString("Common_NoTickets", resourceCulture);
            }
        }
        
        public static string Common_NoVehicles {
            get {
                return ResourceManager.GetString("Common_NoVehicles", resourceCulture);
            }
        }
        
        public static string Common_Number {
            get {
                return ResourceManager.GetString("Common_Number", resourceCulture);
            }
        }
        
        public static string Common_Ok {
            get {
                return ResourceManager.GetString("Common_Ok", resourceCulture);
            }
        }
        
        public static string Common_Parking {
            get {
                return ResourceManager.GetString("Common_Parking", resourceCulture);
            }
        }
        
        public static string Common_PayAsYouGo {
            get {
                return ResourceManager.GetString("Common_PayAsYouGo", resourceCulture);
            }
        }
        
        public static string Common_PersonalData {
            get {
                return ResourceManager.GetString("Common_PersonalData", resourceCulture);
            }
        }
        
        public static string Common_Phone {
            get {
                return ResourceManager.GetString("Common_Phone", resourceCulture);
            }
        }
        
        public static string Common_Place {
            get {
                return ResourceManager.GetString("Common_Place", resourceCulture);
            }
        }
        
        public static string Common_Price {
            get {
                return ResourceManager.GetString("Common_Price", resourceCulture);
            }
        }
        
        public static string Common_Profile {
            get {
                return ResourceManager.GetString("Common_Profile", resourceCulture);
            }
        }
        
        public static string Common_Prolong {
            get {
                return ResourceManager.GetString("Common_Prolong", resourceCulture);
            }
        }
        
        public static string Common_QuitDialog {
            get {
                return ResourceManager.GetString("Common_QuitDialog", resourceCulture);
            }
        }
        
        public static string Common_Rename {
            get {
                return ResourceManager.GetString("Common_Rename", resourceCulture);
            }
        }
        
        public static string Common_RequestSent {
            get {
                return ResourceManager.GetString("Common_RequestSent", resourceCulture);
            }
        }
        
        public static string Common_Route {
            get {
                return ResourceManager.GetString("Common_Route", resourceCulture);
            }
        }
        
        public static string Common_Routes {
            get {
                return ResourceManager.GetString("Common_Routes", resourceCulture);
            }
        }
        
        public static string Common_Save {
            get {
                return ResourceManager.GetString("Common_Save", resourceCulture);
            }
        }
        
        public static string Common_Send {
            get {
                return ResourceManager.GetString("Common_Send", resourceCulture);
            }
        }
        
        public static string Common_Series {
            get {
                return ResourceManager.GetString("Common_Series", resourceCulture);
            }
        }
        
        public static string Common_SignInForFull {
            get {
                return ResourceManager.GetString("Common_SignInForFull", resourceCulture);
            }
        }
        
        public static string Common_Sources {
            get {
                return ResourceManager.GetString("Common_Sources", resourceCulture);
            }
        }
        
        public static string Common_Start {
            get {
                return ResourceManager.GetString("Common_Start", resourceCulture);
            }
        }
        
        public static string Common_Tariff {
            get {
                return ResourceManager.GetString("Common_Tariff", resourceCulture);
            }
        }
        
        public static string Common_Tariffs {
            get {
                return ResourceManager.GetString("Common_Tariffs", resourceCulture);
            }
        }
        
        public static string Common_Ticket_s {
            get {
                return ResourceManager.GetString("Common_Ticket_s", resourceCulture);
            }
        }
        
        public static string Common_Tickets {
            get {
                return ResourceManager.GetString("Common_Tickets", resourceCulture);
            }
        }
        
        public static string Common_To {
            get {
                return ResourceManager.GetString("Common_To", resourceCulture);
            }
        }
        
        public static string Common_TopUpWallet {
            get {
                return ResourceManager.GetString("Common_TopUpWallet", resourceCulture);
            }
        }
        
        public static string Common_UnknownError {
            get {
                return ResourceManager.GetString("Common_UnknownError", resourceCulture);
            }
        }
        
        public static string Common_Until {
            get {
                return ResourceManager.GetString("Common_Until", resourceCulture);
            }
        }
        
        public static string Common_Update {
            get {
                return ResourceManager.GetString("Common_Update", resourceCulture);
            }
        }
        
        public static string Common_UpdateSuccessful {
            get {
                return ResourceManager.GetString("Common_UpdateSuccessful", resourceCulture);
            }
        }
        
        public static string Common_UserName {
            get {
                return ResourceManager.GetString("Common_UserName", resourceCulture);
            }
        }
        
        public static string Common_UserSurname {
            get {
                return ResourceManager.GetString("Common_UserSurname", resourceCulture);
            }
        }
        
        public static string Common_UseToPay {
            get {
                return ResourceManager.GetString("Common_UseToPay", resourceCulture);
            }
        }
        
        public static string Common_Validate {
            get {
                return ResourceManager.GetString("Common_Validate", resourceCulture);
            }
        }
        
        public static string Common_ValidFrom {
            get {
                return ResourceManager.GetString("Common_ValidFrom", resourceCulture);
            }
        }
        
        public static string Common_ValidTo {
            get {
                return ResourceManager.GetString("Common_ValidTo", resourceCulture);
            }
        }
        
        public static string Common_Vehicle {
            get {
                return ResourceManager.GetString("Common_Vehicle", resourceCulture);
            }
        }
        
        public static string Common_Vehicles {
            get {
                return ResourceManager.GetString("Common_Vehicles", resourceCulture);
            }
        }
        
        public static string Common_Wallet {
            get {
                return ResourceManager.GetString("Common_Wallet", resourceCulture);
            }
        }
        
        public static string Common_Year {
            get {
                return ResourceManager.GetString("Common_Year", resourceCulture);
            }
        }
        
        public static string Common_Yes {
            get {
                return ResourceManager.GetString("Common_Yes", resourceCulture);
            }
        }
        
        public static string Common_Zone {
            get {
                return ResourceManager.GetString("Common_Zone", resourceCulture);
            }
        }
        
        public static string CommonHeader_Balance {
            get {
                return ResourceManager.GetString("CommonHeader_Balance", resourceCulture);
            }
        }
        
        public static string CommonHeader_ConnectionErrorString {
            get {
                return ResourceManager.GetString("CommonHeader_ConnectionErrorString", resourceCulture);
            }
        }
        
        public static string CommonHeader_ConnectionErrorStringDetails {
            get {
                return ResourceManager.GetString("CommonHeader_ConnectionErrorStringDetails", resourceCulture);
            }
        }
        
        public static string EnableNFCQuestion {
            get {
                return ResourceManager.GetString("EnableNFCQuestion", resourceCulture);
            }
        }
        
        public static string EnterKeyNameLabel {
            get {
                return ResourceManager.GetString("EnterKeyNameLabel", resourceCulture);
            }
        }
        
        public static string Feedback_Feedback {
            get {
                return ResourceManager.GetString("Feedback_Feedback", resourceCulture);
            }
        }
        
        public static string Feedback_Page_Cancel {
            get {
                return ResourceManager.GetString("Feedback_Page_Cancel", resourceCulture);
            }
        }
        
        public static string Feedback_SendFeedback {
            get {
                return ResourceManager.GetString("Feedback_SendFeedback", resourceCulture);
            }
        }
        
        public static string FeedbackPage_Cancel {
            get {
                return ResourceManager.GetString("FeedbackPage_Cancel", resourceCulture);
            }
        }
        
        public static string FeedbackPage_Email {
            get {
                return ResourceManager.GetString("FeedbackPage_Email", resourceCulture);
            }
        }
        
        public static string FeedbackPage_Feedback {
            get {
                return ResourceManager.GetString("FeedbackPage_Feedback", resourceCulture);
            }
        }
        
        public static string FeedbackPage_MaxFileSize {
            get {
                return ResourceManager.GetString("FeedbackPage_MaxFileSize", resourceCulture);
            }
        }
        
        public static string FeedbackPage_MessageSent {
            get {
                return ResourceManager.GetString("FeedbackPage_MessageSent", resourceCulture);
            }
        }
        
        public static string FeedBackPage_Send {
            get {
                return ResourceManager.GetString("FeedBackPage_Send", resourceCulture);
            }
        }
        
        public static string FeedbackPage_Theme {
            get {
                return ResourceManager.GetString("FeedbackPage_Theme", resourceCulture);
            }
        }
        
        public static string FingerprintPage_AddFinger {
            get {
                return ResourceManager.GetString("FingerprintPage_AddFinger", resourceCulture);
            }
        }
        
        public static string FingerprintPage_Ask {
            get {
                return ResourceManager.GetString("FingerprintPage_Ask", resourceCulture);
            }
        }
        
        public static string FingerprintPage_Confirm {
            get {
                return ResourceManager.GetString("FingerprintPage_Confirm", resourceCulture);
            }
        }
        
        public static string FingerprintPage_Touch {
            get {
                return ResourceManager.GetString("FingerprintPage_Touch", resourceCulture);
            }
        }
        
        public static string FinishRegistrationPage_CodeConfirmMessage {
            get {
                return ResourceManager.GetString("FinishRegistrationPage_CodeConfirmMessage", resourceCulture);
            }
        }
        
        public static string FinishRegistrationPage_CodeConfirmText {
            get {
                return ResourceManager.GetString("FinishRegistrationPage_CodeConfirmText", resourceCulture);
            }
        }
        
        public static string FinishRegistrationPage_ContinueButtonText {
            get {
                return ResourceManager.GetString("FinishRegistrationPage_ContinueButtonText", resourceCulture);
            }
        }
        
        public static string FinishRegistrationPage_CountingTextFormat {
            get {
                return ResourceManager.GetString("FinishRegistrationPage_CountingTextFormat", resourceCulture);
            }
        }
        
        public static string FinishRegistrationPage_IncorrectCode {
            get {
                return ResourceManager.GetString("FinishRegistrationPage_IncorrectCode", resourceCulture);
            }
        }
        
        public static string FinishRegistrationPage_RegisterButtonText {
            get {
                return ResourceManager.GetString("FinishRegistrationPage_RegisterButtonText", resourceCulture);
            }
        }
        
        public static string FinishRegistrationPage_SendButtonText {
            get {
                return ResourceManager.GetString("FinishRegistrationPage_SendButtonText", resourceCulture);
            }
        }
        
        public static string HelpdeskPage_Title {
            get {
                return ResourceManager.GetString("HelpdeskPage_Title", resourceCulture);
            }
        }
        
        public static string HistoryDetailsPage_Title {
            get {
                return ResourceManager.GetString("HistoryDetailsPage_Title", resourceCulture);
            }
        }
        
        public static string HistoryPage_Context_BankTicket {
            get {
                return ResourceManager.GetString("HistoryPage_Context_BankTicket", resourceCulture);
            }
        }
        
        public static string HistoryPage_Context_Feedback {
            get {
                return ResourceManager.GetString("HistoryPage_Context_Feedback", resourceCulture);
            }
        }
        
        public static string HistoryPage_Context_Ticket {
            get {
                return ResourceManager.GetString("HistoryPage_Context_Ticket", resourceCulture);
            }
        }
        
        public static string HistoryPage_DateFromLabel {
            get {
                return ResourceManager.GetString("HistoryPage_DateFromLabel", resourceCulture);
            }
        }
        
        public static string HistoryPage_DateToLabel {
            get {
                return ResourceManager.GetString("HistoryPage_DateToLabel", resourceCulture);
            }
        }
        
        public static string HistoryPage_FindButtonText {
            get {
                return ResourceManager.GetString("HistoryPage_FindButtonText", resourceCulture);
            }
        }
        
        public static string HistoryPage_OperationTypeAll {
            get {
                return ResourceManager.GetString("HistoryPage_OperationTypeAll", resourceCulture);
            }
        }
        
        public static string HistoryPage_OperationTypeTopup {
            get {
                return ResourceManager.GetString("HistoryPage_OperationTypeTopup", resourceCulture);
            }
        }
        
        public static string HistoryPage_OperationTypeWriteOff {
            get {
                return ResourceManager.GetString("HistoryPage_OperationTypeWriteOff", resourceCulture);
            }
        }
        
        public static string HistoryPage_Title {
            get {
                return ResourceManager.GetString("HistoryPage_Title", resourceCulture);
            }
        }
        
        public static string IdentifierDetailsPage_DeleteButtonText {
            get {
                return ResourceManager.GetString("IdentifierDetailsPage_DeleteButtonText", resourceCulture);
            }
        }
        
        public static string IdentifierDetailsPage_DialogTitle {
            get {
                return ResourceManager.GetString("IdentifierDetailsPage_DialogTitle", resourceCulture);
            }
        }
        
        public static string IdentifierDetailsPage_IdentifierNumberLabel {
            get {
                return ResourceManager.GetString("IdentifierDetailsPage_IdentifierNumberLabel", resourceCulture);
            }
        }
        
        public static string IdentifierDetailsPage_Title {
            get {
                return ResourceManager.GetString("IdentifierDetailsPage_Title", resourceCulture);
            }
        }
        
        public static string IdentifiersPage_AddButtonText {
            get {
                return ResourceManager.GetString("IdentifiersPage_AddButtonText", resourceCulture);
            }
        }
        
        public static string IdentifiersPage_EmptyListMessage {
            get {
                return ResourceManager.GetString("IdentifiersPage_EmptyListMessage", resourceCulture);
            }
        }
        
        public static string IdentifiersPage_Title {
            get {
                return ResourceManager.GetString("IdentifiersPage_Title", resourceCulture);
            }
        }
        
        public static string KeyIsNotSupportedText {
            get {
                return ResourceManager.GetString("KeyIsNotSupportedText", resourceCulture);
            }
        }
        
        public static string KeyNameText {
            get {
                return ResourceManager.GetString("KeyNameText", resourceCulture);
            }
        }
        
        public static string KillPrivAlertDialog_AlertText {
            get {
                return ResourceManager.GetString("KillPrivAlertDialog_AlertText", resourceCulture);
            }
        }
        
        public static string LoadingListErrorMessage {
            get {
                return ResourceManager.GetString("LoadingListErrorMessage", resourceCulture);
            }
        }
        
        public static string LoadingListErrorMessage_Tip {
            get {
                return ResourceManager.GetString("LoadingListErrorMessage_Tip", resourceCulture);
            }
        }
        
        public static string LoginPage_CodePlaceholderText {
            get {
                return ResourceManager.GetString("LoginPage_CodePlaceholderText", resourceCulture);
            }
        }
        
        public static string LoginPage_EmailPlaceholderText {
            get {
                return ResourceManager.GetString("LoginPage_EmailPlaceholderText", resourceCulture);
            }
        }
        
        public static string LoginPage_ForgetPasswordText {
            get {
                return ResourceManager.GetString("LoginPage_ForgetPasswordText", resourceCulture);
            }
        }
        
        public static string LoginPage_LoginButtonText {
            get {
                return ResourceManager.GetString("LoginPage_LoginButtonText", resourceCulture);
            }
        }
        
        public static string LoginPage_PasswordLabelText {
            get {
                return ResourceManager.GetString("LoginPage_PasswordLabelText", resourceCulture);
            }
        }
        
        public static string LoginPage_PasswordLengthIncorrect {
            get {
                return ResourceManager.GetString("LoginPage_PasswordLengthIncorrect", resourceCulture);
            }
        }
        
        public static string LoginPage_PasswordPlaceholderText {
            get {
                return ResourceManager.GetString("LoginPage_PasswordPlaceholderText", resourceCulture);
            }
        }
        
        public static string LoginPage_PhoneLabelText {
            get {
                return ResourceManager.GetString("LoginPage_PhoneLabelText", resourceCulture);
            }
        }
        
        public static string LoginPage_PhoneNumberIncorrect {
            get {
                return ResourceManager.GetString("LoginPage_PhoneNumberIncorrect", resourceCulture);
            }
        }
        
        public static string LoginPage_PhonePlaceholderText {
            get {
                return ResourceManager.GetString("LoginPage_PhonePlaceholderText", resourceCulture);
            }
        }
        
        public static string LoginPage_Title {
            get {
                return ResourceManager.GetString("LoginPage_Title", resourceCulture);
            }
        }
        
        public static string LoginPage_WrongPasswordText {
            get {
                return ResourceManager.GetString("LoginPage_WrongPasswordText", resourceCulture);
            }
        }
        
        public static string MainPage_LoginButtonText {
            get {
                return ResourceManager.GetString("MainPage_LoginButtonText", resourceCulture);
            }
        }
        
        public static string MapLink {
            get {
                return ResourceManager.GetString("MapLink", resourceCulture);
            }
        }
        
        public static string MapLoading_Message {
            get {
                return ResourceManager.GetString("MapLoading_Message", resourceCulture);
            }
        }
        
        public static string MapPage_Title {
            get {
                return ResourceManager.GetString("MapPage_Title", resourceCulture);
            }
        }
        
        public static string MenuPage_BusMap {
            get {
                return ResourceManager.GetString("MenuPage_BusMap", resourceCulture);
            }
        }
        
        public static string MenuPage_HomeItem {
            get {
                return ResourceManager.GetString("MenuPage_HomeItem", resourceCulture);
            }
        }
        
        public static string MenuPage_IdentifiersItem {
            get {
                return ResourceManager.GetString("MenuPage_IdentifiersItem", resourceCulture);
            }
        }
        
        public static string MenuPage_QuitItem {
            get {
                return ResourceManager.GetString("MenuPage_QuitItem", resourceCulture);
            }
        }
        
        public static string MenuPage_Roaming {
            get {
                return ResourceManager.GetString("MenuPage_Roaming", resourceCulture);
            }
        }
        
        public static string Nfc_Enable {
            get {
                return ResourceManager.GetString("Nfc_Enable", resourceCulture);
            }
        }
        
        public static string NotificationsPage_Title {
            get {
                return ResourceManager.GetString("NotificationsPage_Title", resourceCulture);
            }
        }
        
        public static string OtherCardnameLabel {
            get {
                return ResourceManager.GetString("OtherCardnameLabel", resourceCulture);
            }
        }
        
        public static string OtherKeyNameMustBeNotEmpty {
            get {
                return ResourceManager.GetString("OtherKeyNameMustBeNotEmpty", resourceCulture);
            }
        }
        
        public static string ParkingPermitsPage_RegNum {
            get {
                return ResourceManager.GetString("ParkingPermitsPage_RegNum", resourceCulture);
            }
        }
        
        public static string ParkingPermitsPage_ServiceName {
            get {
                return ResourceManager.GetString("ParkingPermitsPage_ServiceName", resourceCulture);
            }
        }
        
        public static string ParkingPermitsPage_TypeName {
            get {
                return ResourceManager.GetString("ParkingPermitsPage_TypeName", resourceCulture);
            }
        }
        
        public static string ParkingPermitsPageTitle {
            get {
                return ResourceManager.GetString("ParkingPermitsPageTitle", resourceCulture);
            }
        }
        
        public static string PasswordRecoveryPage_ChangePasswordButtonText {
            get {
                return ResourceManager.GetString("PasswordRecoveryPage_ChangePasswordButtonText", resourceCulture);
            }
        }
        
        public static string PasswordRecoveryPage_NewPasswordLengthIncorrect {
            get {
                return ResourceManager.GetString("PasswordRecoveryPage_NewPasswordLengthIncorrect", resourceCulture);
            }
        }
        
        public static string PasswordRecoveryPage_OldPasswordLengthIncorrect {
            get {
                return ResourceManager.GetString("PasswordRecoveryPage_OldPasswordLengthIncorrect", resourceCulture);
            }
        }
        
        public static string PasswordRecoveryPage_PasswordConfirmPlaceholder {
            get {
                return ResourceManager.GetString("PasswordRecoveryPage_PasswordConfirmPlaceholder", resourceCulture);
            }
        }
        
        public static string PasswordRecoveryPage_PasswordPlaceholder {
            get {
                return ResourceManager.GetString("PasswordRecoveryPage_PasswordPlaceholder", resourceCulture);
            }
        }
        
        public static string PasswordRecoveryPage_Title {
            get {
                return ResourceManager.GetString("PasswordRecoveryPage_Title", resourceCulture);
            }
        }
        
        public static string PasswordRecoveryPage_UnknowPhoneNumber {
            get {
                return ResourceManager.GetString("PasswordRecoveryPage_UnknowPhoneNumber", resourceCulture);
            }
        }
        
        public static string PayAsYouGoBalanceStr {
            get {
                return ResourceManager.GetString("PayAsYouGoBalanceStr", resourceCulture);
            }
        }
        
        public static string PayButton_AddedCard {
            get {
                return ResourceManager.GetString("PayButton_AddedCard", resourceCulture);
            }
        }
        
        public static string PayButton_BankCard {
            get {
                return ResourceManager.GetString("PayButton_BankCard", resourceCulture);
            }
        }
        
        public static string PayButton_Bill {
            get {
                return ResourceManager.GetString("PayButton_Bill", resourceCulture);
            }
        }
        
        public static string PayButton_Phone {
            get {
                return ResourceManager.GetString("PayButton_Phone", resourceCulture);
            }
        }
        
        public static string PaymentMethodText {
            get {
                return ResourceManager.GetString("PaymentMethodText", resourceCulture);
            }
        }
        
        public static string PaymentPage_BankCheck {
            get {
                return ResourceManager.GetString("PaymentPage_BankCheck", resourceCulture);
            }
        }
        
        public static string PaymentPage_ErrorDialogDefaultText {
            get {
                return ResourceManager.GetString("PaymentPage_ErrorDialogDefaultText", resourceCulture);
            }
        }
        
        public static string PaymentPage_PayButtonText {
            get {
                return ResourceManager.GetString("PaymentPage_PayButtonText", resourceCulture);
            }
        }
        
        public static string PaymentPage_PaymentType {
            get {
                return ResourceManager.GetString("PaymentPage_PaymentType", resourceCulture);
            }
        }
        
        public static string PaymentPage_PaySumLabel {
            get {
                return ResourceManager.GetString("PaymentPage_PaySumLabel", resourceCulture);
            }
        }
        
        public static string PaymentPage_Title {
            get {
                return ResourceManager.GetString("PaymentPage_Title", resourceCulture);
            }
        }
        
        public static string PaymentPage_TopUpSuccessful {
            get {
                return ResourceManager.GetString("PaymentPage_TopUpSuccessful", resourceCulture);
            }
        }
        
        public static string PaymentPage_UncorrectDialogMessage {
            get {
                return ResourceManager.GetString("PaymentPage_UncorrectDialogMessage", resourceCulture);
            }
        }
        
        public static string PaymentSource_AddCard {
            get {
                return ResourceManager.GetString("PaymentSource_AddCard", resourceCulture);
            }
        }
        
        public static string PaymentSource_AutoLabel {
            get {
                return ResourceManager.GetString("PaymentSource_AutoLabel", resourceCulture);
            }
        }
        
        public static string PaymentSource_BalanceError {
            get {
                return ResourceManager.GetString("PaymentSource_BalanceError", resourceCulture);
            }
        }
        
        public static string PaymentSource_BalanceLabel {
            get {
                return ResourceManager.GetString("PaymentSource_BalanceLabel", resourceCulture);
            }
        }
        
        public static string PaymentSource_TopupError {
            get {
                return ResourceManager.GetString("PaymentSource_TopupError", resourceCulture);
            }
        }
        
        public static string PaymentSource_TopupLabel {
            get {
                return ResourceManager.GetString("PaymentSource_TopupLabel", resourceCulture);
            }
        }
        
        public static string Permissions_GeoLocation {
            get {
                return ResourceManager.GetString("Permissions_GeoLocation", resourceCulture);
            }
        }
        
        public static string Permissions_Storage {
            get {
                return ResourceManager.GetString("Permissions_Storage", resourceCulture);
            }
        }
        
        public static string PrivPage_Warning {
            get {
                return ResourceManager.GetString("PrivPage_Warning", resourceCulture);
            }
        }
        
        public static string PushSettingsPage_All {
            get {
                return ResourceManager.GetString("PushSettingsPage_All", resourceCulture);
            }
        }
        
        public static string PushSettingsPage_Balance {
            get {
                return ResourceManager.GetString("PushSettingsPage_Balance", resourceCulture);
            }
        }
        
        public static string PushSettingsPage_Data {
            get {
                return ResourceManager.GetString("PushSettingsPage_Data", resourceCulture);
            }
        }
        
        public static string PushSettingsPage_Refund {
            get {
                return ResourceManager.GetString("PushSettingsPage_Refund", resourceCulture);
            }
        }
        
        public static string PushSettingsPage_Service {
            get {
                return ResourceManager.GetString("PushSettingsPage_Service", resourceCulture);
            }
        }
        
        public static string PushSettingsPage_Topup {
            get {
                return ResourceManager.GetString("PushSettingsPage_Topup", resourceCulture);
            }
        }
        
        public static string QuitDialog_Qestion {
            get {
                return ResourceManager.GetString("QuitDialog_Qestion", resourceCulture);
            }
        }
        
        public static string QuitDialog_Title {
            get {
                return ResourceManager.GetString("QuitDialog_Title", resourceCulture);
            }
        }
        
        public static string ReadCardText {
            get {
                return ResourceManager.GetString("ReadCardText", resourceCulture);
            }
        }
        
        public static string ReadCardTitleText {
            get {
                return ResourceManager.GetString("ReadCardTitleText", resourceCulture);
            }
        }
        
        public static string ReadWithNFC {
            get {
                return ResourceManager.GetString("ReadWithNFC", resourceCulture);
            }
        }
        
        public static string RegisterPage_Name {
            get {
                return ResourceManager.GetString("RegisterPage_Name", resourceCulture);
            }
        }
        
        public static string RegisterPage_NameIncorrect {
            get {
                return ResourceManager.GetString("RegisterPage_NameIncorrect", resourceCulture);
            }
        }
        
        public static string RegisterPage_OfferCheckBoxText {
            get {
                return ResourceManager.GetString("RegisterPage_OfferCheckBoxText", resourceCulture);
            }
        }
        
        public static string RegisterPage_OfferConfirmText {
            get {
                return ResourceManager.GetString("RegisterPage_OfferConfirmText", resourceCulture);
            }
        }
        
        public static string RegisterPage_OfferLinkText {
            get {
                return ResourceManager.GetString("RegisterPage_OfferLinkText", resourceCulture);
            }
        }
        
        public static string RegisterPage_PasswordConfirmPlaceholder {
            get {
                return ResourceManager.GetString("RegisterPage_PasswordConfirmPlaceholder", resourceCulture);
            }
        }
        
        public static string RegisterPage_PasswordLengthIncorrect {
            get {
                return ResourceManager.GetString("RegisterPage_PasswordLengthIncorrect", resourceCulture);
            }
        }
        
        public static string RegisterPage_PasswordPlaceholder {
            get {
                return ResourceManager.GetString("RegisterPage_PasswordPlaceholder", resourceCulture);
            }
        }
        
        public static string RegisterPage_PasswordsAreNotSame {
            get {
                return ResourceManager.GetString("RegisterPage_PasswordsAreNotSame", resourceCulture);
            }
        }
        
        public static string RegisterPage_PhoneNumberIncorrect {
            get {
                return ResourceManager.GetString("RegisterPage_PhoneNumberIncorrect", resourceCulture);
            }
        }
        
        public static string RegisterPage_PolicyLinkText {
            get {
                return ResourceManager.GetString("RegisterPage_PolicyLinkText", resourceCulture);
            }
        }
        
        public static string RegisterPage_RegionPlaceholder {
            get {
                return ResourceManager.GetString("RegisterPage_RegionPlaceholder", resourceCulture);
            }
        }
        
        public static string RegisterPage_RegisterButtonText {
            get {
                return ResourceManager.GetString("RegisterPage_RegisterButtonText", resourceCulture);
            }
        }
        
        public static string RegisterPage_SelectedRegionIsMandatory {
            get {
                return ResourceManager.GetString("RegisterPage_SelectedRegionIsMandatory", resourceCulture);
            }
        }
        
        public static string RegisterPage_Surname {
            get {
                return ResourceManager.GetString("RegisterPage_Surname", resourceCulture);
            }
        }
        
        public static string RegisterPage_SurnameIncorrect {
            get {
                return ResourceManager.GetString("RegisterPage_SurnameIncorrect", resourceCulture);
            }
        }
        
        public static string RegisterPage_Title {
            get {
                return ResourceManager.GetString("RegisterPage_Title", resourceCulture);
            }
        }
        
        public static string Retry {
            get {
                return ResourceManager.GetString("Retry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, наподобие (Байтовый массив).
        /// </summary>
        public static byte[] rider {
            get {
                object obj = ResourceManager.GetObject("rider", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static string RoamingPage_AddRegion {
            get {
                return ResourceManager.GetString("RoamingPage_AddRegion", resourceCulture);
            }
        }
        
        public static string RoamingPage_DeleteRegion {
            get {
                return ResourceManager.GetString("RoamingPage_DeleteRegion", resourceCulture);
            }
        }
        
        public static string RoamingPage_HomeRegion {
            get {
                return ResourceManager.GetString("RoamingPage_HomeRegion", resourceCulture);
            }
        }
        
        public static string RoamingPage_Region {
            get {
                return ResourceManager.GetString("RoamingPage_Region", resourceCulture);
            }
        }
        
        public static string RoamingPage_Title {
            get {
                return ResourceManager.GetString("RoamingPage_Title", resourceCulture);
            }
        }
        
        public static string SelectLanguage {
            get {
                return ResourceManager.GetString("SelectLanguage", resourceCulture);
            }
        }
        
        public static string SelectTheme {
            get {
                return ResourceManager.GetString("SelectTheme", resourceCulture);
            }
        }
        
        public static string ServicesPage_Purse {
            get {
                return ResourceManager.GetString("ServicesPage_Purse", resourceCulture);
            }
        }
        
        public static string ServicesPage_Purse_Desc {
            get {
                return ResourceManager.GetString("ServicesPage_Purse_Desc", resourceCulture);
            }
        }
        
        public static string ServicesPage_Tickets {
            get {
                return ResourceManager.GetString("ServicesPage_Tickets", resourceCulture);
            }
        }
        
        public static string ServicesPage_Tickets_Desc {
            get {
                return ResourceManager.GetString("ServicesPage_Tickets_Desc", resourceCulture);
            }
        }
        
        public static string ServicesPage_TicketValidMessage {
            get {
                return ResourceManager.GetString("ServicesPage_TicketValidMessage", resourceCulture);
            }
        }
        
        public static string ServicesPage_Title {
            get {
                return ResourceManager.GetString("ServicesPage_Title", resourceCulture);
            }
        }
        
        public static string Settings {
            get {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }
        
        public static string Settings_FingerPrint {
            get {
                return ResourceManager.GetString("Settings_FingerPrint", resourceCulture);
            }
        }
        
        public static string SkipRegistrationPage_AlreadyRegistered {
            get {
                return ResourceManager.GetString("SkipRegistrationPage_AlreadyRegistered", resourceCulture);
            }
        }
        
        public static string TagLostMessage {
            get {
                return ResourceManager.GetString("TagLostMessage", resourceCulture);
            }
        }
        
        public static string ThemeName_Blue {
            get {
                return ResourceManager.GetString("ThemeName_Blue", resourceCulture);
            }
        }
        
        public static string ThemeName_DarkBlue {
            get {
                return ResourceManager.GetString("ThemeName_DarkBlue", resourceCulture);
            }
        }
        
        public static string ThemeName_Default {
            get {
                return ResourceManager.GetString("ThemeName_Default", resourceCulture);
            }
        }
        
        public static string ThemeName_Indigo {
            get {
                return ResourceManager.GetString("ThemeName_Indigo", resourceCulture);
            }
        }
        
        public static string ThemeName_Kontron {
            get {
                return ResourceManager.GetString("ThemeName_Kontron", resourceCulture);
            }
        }
        
        public static string ThemeName_Maroon {
            get {
                return ResourceManager.GetString("ThemeName_Maroon", resourceCulture);
            }
        }
        
        public static string ThemeName_Orange {
            get {
                return ResourceManager.GetString("ThemeName_Orange", resourceCulture);
            }
        }
        
        public static string ThemeName_PacificBlue {
            get {
                return ResourceManager.GetString("ThemeName_PacificBlue", resourceCulture);
            }
        }
        
        public static string ThemeName_Pink {
            get {
                return ResourceManager.GetString("ThemeName_Pink", resourceCulture);
            }
        }
        
        public static string ThemeName_Tuke {
            get {
                return ResourceManager.GetString("ThemeName_Tuke", resourceCulture);
            }
        }
        
        public static string TicketDetailPage_Title {
            get {
                return ResourceManager.GetString("TicketDetailPage_Title", resourceCulture);
            }
        }
        
        public static string TicketDetailsPage_Check {
            get {
                return ResourceManager.GetString("TicketDetailsPage_Check", resourceCulture);
            }
        }
        
        public static string TicketDetailsPage_Cost {
            get {
                return ResourceManager.GetString("TicketDetailsPage_Cost", resourceCulture);
            }
        }
        
        public static string TicketDetailsPage_EndStop {
            get {
                return ResourceManager.GetString("TicketDetailsPage_EndStop", resourceCulture);
            }
        }
        
        public static string TicketDetailsPage_ExpireDateLabel {
            get {
                return ResourceManager.GetString("TicketDetailsPage_ExpireDateLabel", resourceCulture);
            }
        }
        
        public static string TicketDetailsPage_Inn {
            get {
                return ResourceManager.GetString("TicketDetailsPage_Inn", resourceCulture);
            }
        }
        
        public static string TicketDetailsPage_InsurancePolicy {
            get {
                return ResourceManager.GetString("TicketDetailsPage_InsurancePolicy", resourceCulture);
            }
        }
        
        public static string TicketDetailsPage_NumberLabel {
            get {
                return ResourceManager.GetString("TicketDetailsPage_NumberLabel", resourceCulture);
            }
        }
        
        public static string TicketDetailsPage_Passenger {
            get {
                return ResourceManager.GetString("TicketDetailsPage_Passenger", resourceCulture);
            }
        }
        
        public static string TicketDetailsPage_RatingIsEmpty {
            get {
                return ResourceManager.GetString("TicketDetailsPage_RatingIsEmpty", resourceCulture);
            }
        }
        
        public static string TicketDetailsPage_Region {
            get {
                return ResourceManager.GetString("TicketDetailsPage_Region", resourceCulture);
            }
        }
        
        public static string TicketDetailsPage_SeriesLabel {
            get {
                return ResourceManager.GetString("TicketDetailsPage_SeriesLabel", resourceCulture);
            }
        }
        
        public static string TicketDetailsPage_StartStop {
            get {
                return ResourceManager.GetString("TicketDetailsPage_StartStop", resourceCulture);
            }
        }
        
        public static string TicketDetailsPage_Ticket {
            get {
                return ResourceManager.GetString("TicketDetailsPage_Ticket", resourceCulture);
            }
        }
        
        public static string TicketDetailsPage_Title {
            get {
                return ResourceManager.GetString("TicketDetailsPage_Title", resourceCulture);
            }
        }
        
        public static string TicketDetailsPage_Zone {
            get {
                return ResourceManager.GetString("TicketDetailsPage_Zone", resourceCulture);
            }
        }
        
        public static string TicketsPage_Buy {
            get {
                return ResourceManager.GetString("TicketsPage_Buy", resourceCulture);
            }
        }
        
        public static string TicketsPage_Show {
            get {
                return ResourceManager.GetString("TicketsPage_Show", resourceCulture);
            }
        }
        
        public static string TicketsPage_Title {
            get {
                return ResourceManager.GetString("TicketsPage_Title", resourceCulture);
            }
        }
        
        public static string TicketsPage_Use {
            get {
                return ResourceManager.GetString("TicketsPage_Use", resourceCulture);
            }
        }
        
        public static string TicketsPage_UseConfirmation {
            get {
                return ResourceManager.GetString("TicketsPage_UseConfirmation", resourceCulture);
            }
        }
        
        public static string TicketsPage_UseNoIDs {
            get {
                return ResourceManager.GetString("TicketsPage_UseNoIDs", resourceCulture);
            }
        }
        
        public static string Tutorial_1_1 {
            get {
                return ResourceManager.GetString("Tutorial_1_1", resourceCulture);
            }
        }
        
        public static string Tutorial_1_2 {
            get {
                return ResourceManager.GetString("Tutorial_1_2", resourceCulture);
            }
        }
        
        public static string Tutorial_1_3 {
            get {
                return ResourceManager.GetString("Tutorial_1_3", resourceCulture);
            }
        }
        
        public static string Tutorial_1_4 {
            get {
                return ResourceManager.GetString("Tutorial_1_4", resourceCulture);
            }
        }
        
        public static string Tutorial_1_5 {
            get {
                return ResourceManager.GetString("Tutorial_1_5", resourceCulture);
            }
        }
        
        public static string Tutorial_2_1 {
            get {
                return ResourceManager.GetString("Tutorial_2_1", resourceCulture);
            }
        }
        
        public static string Tutorial_2_2 {
            get {
                return ResourceManager.GetString("Tutorial_2_2", resourceCulture);
            }
        }
        
        public static string Tutorial_2_3 {
            get {
                return ResourceManager.GetString("Tutorial_2_3", resourceCulture);
            }
        }
        
        public static string Tutorial_2_4 {
            get {
                return ResourceManager.GetString("Tutorial_2_4", resourceCulture);
            }
        }
        
        public static string Tutorial_3_1 {
            get {
                return ResourceManager.GetString("Tutorial_3_1", resourceCulture);
            }
        }
        
        public static string Tutorial_3_2 {
            get {
                return ResourceManager.GetString("Tutorial_3_2", resourceCulture);
            }
        }
        
        public static string Tutorial_3_3 {
            get {
                return ResourceManager.GetString("Tutorial_3_3", resourceCulture);
            }
        }
        
        public static string Tutorial_3_4 {
            get {
                return ResourceManager.GetString("Tutorial_3_4", resourceCulture);
            }
        }
        
        public static string Tutorial_3_5 {
            get {
                return ResourceManager.GetString("Tutorial_3_5", resourceCulture);
            }
        }
        
        public static string Tutorial_4_1 {
            get {
                return ResourceManager.GetString("Tutorial_4_1", resourceCulture);
            }
        }
        
        public static string Tutorial_4_2 {
            get {
                return ResourceManager.GetString("Tutorial_4_2", resourceCulture);
            }
        }
        
        public static string Tutorial_4_3 {
            get {
                return ResourceManager.GetString("Tutorial_4_3", resourceCulture);
            }
        }
        
        public static string Tutorial_5_1 {
            get {
                return ResourceManager.GetString("Tutorial_5_1", resourceCulture);
            }
        }
        
        public static string Tutorial_5_2 {
            get {
                return ResourceManager.GetString("Tutorial_5_2", resourceCulture);
            }
        }
        
        public static string Tutorial_5_3 {
            get {
                return ResourceManager.GetString("Tutorial_5_3", resourceCulture);
            }
        }
        
        public static string Tutorial_6_1 {
            get {
                return ResourceManager.GetString("Tutorial_6_1", resourceCulture);
            }
        }
        
        public static string Tutorial_6_2 {
            get {
                return ResourceManager.GetString("Tutorial_6_2", resourceCulture);
            }
        }
        
        public static string Tutorial_6_3 {
            get {
                return ResourceManager.GetString("Tutorial_6_3", resourceCulture);
            }
        }
        
        public static string Tutorial_7_1 {
            get {
                return ResourceManager.GetString("Tutorial_7_1", resourceCulture);
            }
        }
        
        public static string Tutorial_7_2 {
            get {
                return ResourceManager.GetString("Tutorial_7_2", resourceCulture);
            }
        }
        
        public static string TutorialPage_SkipButtonText {
            get {
                return ResourceManager.GetString("TutorialPage_SkipButtonText", resourceCulture);
            }
        }
        
        public static string VersionIsOldMessage {
            get {
                return ResourceManager.GetString("VersionIsOldMessage", resourceCulture);
            }
        }
        
        public static string WhatsNewPage_Title {
            get {
                return ResourceManager.GetString("WhatsNewPage_Title", resourceCulture);
            }
        }
        
        public static string WrongKeyText {
            get {
                return ResourceManager.GetString("WrongKeyText", resourceCulture);
            }
        }
    }
}
