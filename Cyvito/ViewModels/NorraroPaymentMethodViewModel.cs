using Cyvito.ViewModels.Abstract;

namespace Cyvito.ViewModels
{
    /// <summary>
    /// One payment method of the buy page. SrcId is the purchase source (-1 split, 0 mobile
    /// payment, 1 bonus, 2 credit card); Id is the bonus fund's BsId, -1 for the other sources.
    /// </summary>
    public class NorraroPaymentMethodViewModel : ViewModelBase
    {
        int _srcId;
        public int SrcId { get => _srcId; set => SetProperty(ref _srcId, value); }
        int _id;
        public int Id { get => _id; set => SetProperty(ref _id, value); }
        string _name;
        public string Name { get => _name; set => SetProperty(ref _name, value); }
        string _iconName;
        public string IconName { get => _iconName; set => SetProperty(ref _iconName, value); }
    }
}
