using System;
using Cyvito.ViewModels.Abstract;

namespace Cyvito.ViewModels
{
    /// <summary>
    /// One row of the buy page's mixed list of flat tariffs and routes. Type is the response type
    /// the row came from (ListTicketFlatResponse or ListTicketRoutesResponse); Price is set for
    /// tariffs only.
    /// </summary>
    public class TariffRouteViewModel : ViewModelBase
    {
        Type _type;
        public Type Type { get => _type; set => SetProperty(ref _type, value); }
        int _id;
        public int Id { get => _id; set => SetProperty(ref _id, value); }
        string _name;
        public string Name { get => _name; set => SetProperty(ref _name, value); }
        decimal _price;
        public decimal Price { get => _price; set => SetProperty(ref _price, value); }
    }
}
