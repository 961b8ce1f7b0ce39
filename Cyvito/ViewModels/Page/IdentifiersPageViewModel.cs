/*
 * Drives the identifiers list. Init and every MSG_REFRESH_IDENTIFIERS message from
 * AddIdentifierPageViewModel or IdentifierDetailsPageViewModel call InitItems. InitItems fetches
 * identifier types, mediums and ticket totals and rebuilds Items as SingleIdentifierViewModel
 * rows. Selecting a row opens the details page for that row, and Dispose drops both subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyvito.ApiModel.Client;
using Cyvito.Models;
using Cyvito.ViewModels.Abstract;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Page
{
  public class IdentifiersPageViewModel : PageViewModel
  {
    /// <summary>
    /// Maps a type id to its picture string. It is filled before the mediums are mapped so
    /// GetMediumPicture can use it, and it keeps the previous load's content when ListIdType
    /// returns null.
    /// </summary>
    private Dictionary<int, string> _mediumPictures;
    private bool disposed;

    public ICommand AddCommand { get; } = new Command( async () => await App.Nav.GoToAddIdentifierPage());
    public ICommand SelectionCommand { get; }

    private ObservableCollection<SingleIdentifierViewModel> _items = new ObservableCollection<SingleIdentifierViewModel>();
    public ObservableCollection<SingleIdentifierViewModel> Items
    {
      get => _items;
      set
      {
        if (Equals(_items, value)) return;
        _items = value;
        OnPropertyChanged();
      }
    }

    public IdentifiersPageViewModel()
    {
      PageTitle = Resources.LocalizationString.IdentifiersPage_Title;
      // The can-execute check rejects null, so a cleared selection does not navigate.
      SelectionCommand = new Command<SingleIdentifierViewModel>(
        async (SingleIdentifierViewModel item) => { await App.Nav.GoToIdentifierDetailsPage(item);},
        (SingleIdentifierViewModel item) => item != null);
      
      MessagingCenter.Subscribe<AddIdentifierPageViewModel>(this, $"{MsgCenterMsg.MSG_REFRESH_IDENTIFIERS}", (_) =>
      {
        InitItems();
      });
      
      MessagingCenter.Subscribe<IdentifierDetailsPageViewModel>(this, $"{MsgCenterMsg.MSG_REFRESH_IDENTIFIERS}", (_) =>
      {
        InitItems();
      });
    }

    public override async Task<bool> Init()
    {
      if (!await base.Init())
        return false;
      // InitItems is async void and is not awaited, so Init returns true before the list has
      // loaded.
      InitItems();
      return true;
    }

    private async void InitItems()
    {
      await ExecuteBackgroundActionAsync(async () =>
      {
        var resTypes = await App.ClientService.ListIdType();
        if (resTypes != null)
          _mediumPictures = resTypes.ToDictionary(x => x.Id, x => x.Picture);

        var mediums = await App.ClientService.GetMediums();
        if (mediums != null)
        {
          var tickets = await App.ClientService.ListTicketTotal();
          // Items is replaced with a new collection rather than edited, which raises one Items
          // change. If GetMediums returns null, the old list stays. Tickets are matched to each
          // medium by MediumId, and a null ticket list gives every row an empty Tickets
          // collection. IsApplePay is always false for rows built here.
          Items = new ObservableCollection<SingleIdentifierViewModel>(
            mediums.Select(x =>
              new SingleIdentifierViewModel
              {
                Id                = x.Id, 
                Sid               = x.MediumSid,
                TypeId            = x.TypeId, 
                Name              = x.Name,
                UserName          = x.UserName,
                Number            = x.DisplayNumber,
                Base64Image       = GetMediumPicture(x.TypeId),
                PrivilegeId       = x.PrivilegeId,
                PrivilegeName     = x.PrivilegeName,
                PrivChange        = x.PrivChange,
                Dependant         = x.Dependant,
                Tickets           = new ObservableCollection<string>(tickets?.Where(y => y.MediumId == x.Id).Select(y => y.TktName).ToList() ?? new List<string>()),
                DocType           = x.DocType,
                DocNum            = x.DocNum,
                DocSer            = x.DocSer,
                ValidTo           = x.ValidTo,
                IsApplePay        = false
              })
          );
        }
      });
    }

    /// <summary>
    /// Returns an empty string when the map is not loaded yet or has no entry for the type. For
    /// example, typeId 7 with no key 7 gives "".
    /// </summary>
    private string GetMediumPicture(int typeId)
    {
      if (_mediumPictures == null)
        return "";

      if (!_mediumPictures.TryGetValue(typeId, out var v))
        return "";

      return v;
    }

    public override void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      // The flag makes repeated Dispose calls unsubscribe only once, while base.Dispose runs every
      // time.
      if (!disposed)
      {
        if (disposing)
        {
          MessagingCenter.Unsubscribe<AddIdentifierPageViewModel>(this, $"{MsgCenterMsg.MSG_REFRESH_IDENTIFIERS}");
          MessagingCenter.Unsubscribe<IdentifierDetailsPageViewModel>(this, $"{MsgCenterMsg.MSG_REFRESH_IDENTIFIERS}");
        }
        disposed = true;
      }
    }
    ~IdentifiersPageViewModel()
    {
      Dispose(false);
    }
  }
}
