/*
 * Registers the bindable properties of the Ticket view with Xamarin.Forms, so that a page or view
 * model can bind to them with one-way bindings. There are four tap commands, text fields for line,
 * service, fare, route and validity, a decimal Price, an int TicketsNum, and boolean flags for
 * state and visibility. Every property except the commands names a static callback. Xamarin.Forms
 * calls that callback when a set value differs from the old one, so the view can refresh its own
 * parts. The callback does not run just because the property still holds its default value. The
 * string passed as each property name should match the name of its wrapper property, because
 * bindings find a property by that name. The commands use nameof so that the match is checked at
 * compile time; the other names are plain literals and are not.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Cyvito.UserControls
{
    public partial class Ticket : ContentView
    {
        /// <summary>
        /// The static constructor runs once, before the first Ticket is created, so every
        /// BindableProperty field is assigned before any instance reads or binds to it. Each
        /// callback is a method group referenced from a static context, so it must be a static
        /// method taking the bindable object, the old value and the new value. The command
        /// properties have no callback, so a new ICommand takes effect only where the command is
        /// read. Each default must have the exact runtime type of the property: new decimal() gives
        /// 0m for Price, while a bare 0 would be an int. IsActivated and IsExpired share
        /// SetTicketBarColor. For example, when IsExpired goes from false to true, the call is
        /// SetTicketBarColor(ticket, false, true), and those arguments alone do not say which flag
        /// changed.
        /// </summary>
        static Ticket()
        {
            // Command that is triggered when the tapping is registered on the left arrow
            LeftTappedCommandProperty = BindableProperty.Create(
                nameof(LeftTappedCommand),
                typeof(ICommand),
                typeof(Ticket),
                null,
                BindingMode.OneWay);

            // Command that is triggered when the tapping is registered on the right arrow
            RightTappedCommandProperty = BindableProperty.Create(
                nameof(RightTappedCommand),
                typeof(ICommand),
                typeof(Ticket),
                null,
                BindingMode.OneWay);

            // Command that is triggered when the tapping is registered on the use button
            UseTappedCommandProperty = BindableProperty.Create(
                nameof(UseTappedCommand),
                typeof(ICommand),
                typeof(Ticket),
                null,
                BindingMode.OneWay);

            // Command that is triggered when the tapping is registered on the show button
            ShowTappedCommandProperty = BindableProperty.Create(
                nameof(ShowTappedCommand),
                typeof(ICommand),
                typeof(Ticket),
                null,
                BindingMode.OneWay);

            // Single bindable property for setting the Line Text
            LineTextProperty = BindableProperty.Create(
                propertyName: "LineText",
                returnType: typeof(string),
                declaringType: typeof(Ticket),
                defaultValue: null,
                defaultBindingMode: Xamarin.Forms.BindingMode.OneWay,
                validateValue: null,
                propertyChanged: LineTextChangedHandler
                );

            // Single bindable property for setting the Service Text
            ServiceTextProperty = BindableProperty.Create(
                propertyName: "ServiceText",
                returnType: typeof(string),
                declaringType: typeof(Ticket),
                defaultValue: null,
                defaultBindingMode: Xamarin.Forms.BindingMode.OneWay,
                validateValue: null,
                propertyChanged: ServiceTextChangedHandler
                );

            // Single bindable property for setting the Fare Text
            FareTextProperty = BindableProperty.Create(
                propertyName: "FareText",
                returnType: typeof(string),
                declaringType: typeof(Ticket),
                defaultValue: null,
                defaultBindingMode: Xamarin.Forms.BindingMode.OneWay,
                validateValue: null,
                propertyChanged: FareTextChangedHandler
                );

            // Single bindable property for setting the From Text
            FromTextProperty = BindableProperty.Create(
                propertyName: "FromText",
                returnType: typeof(string),
                declaringType: typeof(Ticket),
                defaultValue: null,
                defaultBindingMode: Xamarin.Forms.BindingMode.OneWay,
                validateValue: null,
                propertyChanged: FromTextChangedHandler
                );

            // Single bindable property for setting the To Text
            ToTextProperty = BindableProperty.Create(
                propertyName: "ToText",
                returnType: typeof(string),
                declaringType: typeof(Ticket),
                defaultValue: null,
                defaultBindingMode: Xamarin.Forms.BindingMode.OneWay,
                validateValue: null,
                propertyChanged: ToTextChangedHandler
                );

            // Single bindable property for setting the Price
            PriceProperty = BindableProperty.Create(
                propertyName: "Price",
                returnType: typeof(decimal),
                declaringType: typeof(Ticket),
                defaultValue: new decimal(),
                defaultBindingMode: Xamarin.Forms.BindingMode.OneWay,
                validateValue: null,
                propertyChanged: PriceChangedHandler
                );

            // Single bindable property for setting the Tickets Num
            TicketsNumProperty = BindableProperty.Create(
                propertyName: "TicketsNum",
                returnType: typeof(int),
                declaringType: typeof(Ticket),
                defaultValue: 0,
                defaultBindingMode: Xamarin.Forms.BindingMode.OneWay,
                validateValue: null,
                propertyChanged: TicketsNumChangedHandler
                );

            // Single bindable property for setting if the ticket is already used or not
            IsActivatedProperty =
                BindableProperty.Create(
                    propertyName: "IsActivated",
                    returnType: typeof(bool),
                    declaringType: typeof(Ticket),
                    defaultValue: false,
                    defaultBindingMode: Xamarin.Forms.BindingMode.OneWay,
                    validateValue: null,
                    propertyChanged: SetTicketBarColor);

            // Single bindable property for setting if the pass is already expired or not
            IsExpiredProperty =
                BindableProperty.Create(
                    propertyName: "IsExpired",
                    returnType: typeof(bool),
                    declaringType: typeof(Ticket),
                    defaultValue: false,
                    defaultBindingMode: Xamarin.Forms.BindingMode.OneWay,
                    validateValue: null,
                    propertyChanged: SetTicketBarColor);

            // Single bindable property for setting if the number of tickets is known or not
            IsTicketNumEnabledProperty =
                BindableProperty.Create(
                    propertyName: "IsTicketNumEnabled",
                    returnType: typeof(bool),
                    declaringType: typeof(Ticket),
                    defaultValue: false,
                    defaultBindingMode: Xamarin.Forms.BindingMode.OneWay,
                    validateValue: null,
                    propertyChanged: IsTicketNumEnabledChangedHandler);

            // Single bindable property for setting if the number of tickets change arrows are visible or not
            IsTicketNumChangeEnabledProperty =
                BindableProperty.Create(
                    propertyName: "IsTicketNumChangeEnabled",
                    returnType: typeof(bool),
                    declaringType: typeof(Ticket),
                    defaultValue: false,
                    defaultBindingMode: Xamarin.Forms.BindingMode.OneWay,
                    validateValue: null,
                    propertyChanged: IsTicketNumChangeEnabledPropertyChangedHandler);

            // Single bindable property for setting if the use button is visible or not
            IsUseButtonEnabledProperty =
                BindableProperty.Create(
                    propertyName: "IsUseButtonEnabled",
                    returnType: typeof(bool),
                    declaringType: typeof(Ticket),
                    defaultValue: false,
                    defaultBindingMode: Xamarin.Forms.BindingMode.OneWay,
                    validateValue: null,
                    propertyChanged: IsUseButtonEnabledChangedHandler);

            // Single bindable property for setting if the show button is visible or not
            IsShowButtonEnabledProperty =
                BindableProperty.Create(
                    propertyName: "IsShowButtonEnabled",
                    returnType: typeof(bool),
                    declaringType: typeof(Ticket),
                    defaultValue: false,
                    defaultBindingMode: Xamarin.Forms.BindingMode.OneWay,
                    validateValue: null,
                    propertyChanged: IsShowButtonEnabledChangedHandler);

            // Single bindable property for setting Valid From Text
            ValidFromTextProperty = BindableProperty.Create(
                propertyName: "ValidFromText",
                returnType: typeof(string),
                declaringType: typeof(Ticket),
                defaultValue: null,
                defaultBindingMode: Xamarin.Forms.BindingMode.OneWay,
                validateValue: null,
                propertyChanged: ValidFromTextChangedHandler
                );

            // Single bindable property for setting Valid To Text
            ValidToTextProperty = BindableProperty.Create(
                propertyName: "ValidToText",
                returnType: typeof(string),
                declaringType: typeof(Ticket),
                defaultValue: null,
                defaultBindingMode: Xamarin.Forms.BindingMode.OneWay,
                validateValue: null,
                propertyChanged: ValidToTextChangedHandler
                );
        }
    }
}
