/*
 * Backs the details page for one identifier. The constructor takes the passed
 * SingleIdentifierViewModel, works out button visibility once, and wires commands for delete,
 * rename, barcode refresh and the privilege page. Init loads the privilege list for the
 * identifier. Delete and rename send MSG_REFRESH_IDENTIFIERS so the identifiers list reloads. A
 * MSG_REFRESH_IDENTIFIER_DETAILS subscription copies the privilege chosen on the privilege page
 * back into Identifier, and Dispose removes that subscription.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyvito.ApiModel.Client;
using Cyvito.Models;
using Cyvito.ViewModels.Abstract;
using Cyvito.Helpers;
using Cyvito.Resources;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Page
{
  public class IdentifierDetailsPageViewModel : PageViewModel
  {
    private ICommand _deleteCommand;
    private SingleIdentifierViewModel _singleIdentifierViewModel;
    private IReadOnlyList<Priv> _priv;
    private bool _deleteButtonIsVisible;
    private bool _renameButtonIsVisible;
    private bool _updateButtonIsVisible;
    private bool _numberIsVisible;
    private bool disposed;

    public ICommand DeleteCommand
    {
      get => _deleteCommand;
      protected set
      {
        if (Equals(_deleteCommand, value)) return;
        _deleteCommand = value;
        OnPropertyChanged();
      }
    }
    public ICommand PrivCommand { get; }
    public ICommand RefreshBarcodeCommand { get; }
    public ICommand RenameCommand { get; }

    public SingleIdentifierViewModel Identifier
    {
      get => _singleIdentifierViewModel;
      set
      {
        if (Equals(_singleIdentifierViewModel, value)) return;
        _singleIdentifierViewModel = value;
        // IsPrivButtonVisible reads Dependant and PrivChange off the identifier, so it is raised
        // whenever the identifier is replaced.
        OnPropertyChanged(nameof(IsPrivButtonVisible));
        OnPropertyChanged();
      }
    }
    
    public IReadOnlyList<Priv> PrivCategories
    {
      get => _priv;
      set
      {
        if (Equals(PrivCategories, value)) return;
        _priv = value;
        OnPropertyChanged(nameof(IsPrivButtonVisible));
        OnPropertyChanged();
      }
    }
    
    public bool DeleteButtonIsVisible
    {
      get => _deleteButtonIsVisible;
      set
      {
        if (_deleteButtonIsVisible == value) return;
        _deleteButtonIsVisible = value;
        OnPropertyChanged();
      }
    }
    
    public bool RenameButtonIsVisible
    {
      get => _renameButtonIsVisible;
      set
      {
        if (_renameButtonIsVisible == value) return;
        _renameButtonIsVisible = value;
        OnPropertyChanged();
      }
    }
    
    public bool UpdateButtonIsVisible
    {
      get => _updateButtonIsVisible;
      set
      {
        if (_updateButtonIsVisible == value) return;
        _updateButtonIsVisible = value;
        OnPropertyChanged();
      }
    }

    public bool NumberIsVisible
    {
      get => _numberIsVisible;
      set
      {
        if (_numberIsVisible == value) return;
        _numberIsVisible = value;
        OnPropertyChanged();
      }
    }

    /// <summary>
    /// All three conditions must hold: Dependant equals Dependence.Dependent, PrivChange is 1, and
    /// at least one privilege was loaded. A null Identifier or null list makes the lifted
    /// comparison false, so the button stays hidden until Init has filled PrivCategories.
    /// </summary>
    public bool IsPrivButtonVisible => Identifier?.Dependant == (int)Dependence.Dependent && Identifier?.PrivChange == 1 && PrivCategories?.Count > 0;

    public IdentifierDetailsPageViewModel(SingleIdentifierViewModel identifier) 
    { 
      PageTitle = LocalizationString.IdentifierDetailsPage_Title;
      Identifier = identifier;
      // Identifier is dereferenced here, so a null argument throws in the constructor.
      NumberIsVisible = Identifier.TypeId != 10; // Виртуальная карта - скрываем
      // Visibility is computed only here and is not recomputed if Identifier or the stored barcode
      // changes later.
      SetButtonsVisible();

      DeleteCommand = new Command(async () => {await DeleteId();});
      PrivCommand = new Command(async () =>
      {
        await App.Nav.GoToPrivPage(Identifier.Id);
      });
      RefreshBarcodeCommand = new Command(async () => { await Refresh(); });
      RenameCommand = new Command(async () => { await Rename(); });

      // Only PrivPageViewModel senders are handled. The selected privilege is written into the
      // existing Identifier object. Because the reference itself doesn't change, the setter would
      // return early, so the change is raised by name instead.
      MessagingCenter.Subscribe<PrivPageViewModel>(this, $"{MsgCenterMsg.MSG_REFRESH_IDENTIFIER_DETAILS}", (privPageViewModel) =>
      {
        Identifier.PrivilegeId = privPageViewModel.SelectedPriv.Priv_id;
        Identifier.PrivilegeName = privPageViewModel.SelectedPriv.Priv_name;
        OnPropertyChanged(nameof(Identifier));
      });
    }

    public override async Task<bool> Init()
    {
      if (!await base.Init()) return false;
      
      return await ExecuteBackgroundActionAsync(async () =>
      {
        // Assigning through the property raises IsPrivButtonVisible, so the privilege button can
        // appear once the list arrives.
        PrivCategories = await App.ClientService.GetPrivileges(Identifier.Id);
      }, async () => {
        await App.Nav.PopAsync();
      });
    }

    /// <summary>
    /// Удаление ИД
    /// </summary>
    private async Task DeleteId()
    {
      await ExecuteBackgroundActionAsync(async () =>
      {
        // Deletion goes ahead only when the dialog returns true, and a false result leaves
        // everything as it was.
        var dialog = await App.MessageBox.DisplayAlertAsync(LocalizationString.IdentifierDetailsPage_DialogTitle, null, LocalizationString.Common_Yes, LocalizationString.Common_No);
        if (dialog)
        {
          await App.ClientService.Removeid(Identifier.Id);
          // The list is told to reload before this page pops; IdentifiersPageViewModel listens for
          // this message from this sender type.
          MessagingCenter.Send(this, $"{MsgCenterMsg.MSG_REFRESH_IDENTIFIERS}");
          await App.Nav.PopAsync();
        }
      });
    }
    
    /// <summary>
    /// Обновление штрих кода ИД
    /// </summary>
    private async Task Refresh()
    {
      // The success alert and the delay run only if the refresh action reports success.
      if (await ExecuteBackgroundActionAsync(async () =>
      {
        await App.BarcodeService.RefreshBarcodeAsync();
      }))
      {
        // Костыль: анимация (вращение) отображается только примерно раз в 5 сек
        await ExecuteBackgroundActionAsync(() => Task.Delay(5000));
        await App.MessageBox.DisplayAlertAsync(LocalizationString.AccountPage_UpdateBarcodeButtonText, LocalizationString.Common_UpdateSuccessful, LocalizationString.Common_Ok);
      }
    }

    private async Task Rename()
    {
      // A null or empty result, as from cancelling, skips the rename; the prompt is given a
      // maximum length of 64.
      var res = await App.MessageBox.DisplayPromtAsync("", "", LocalizationString.Common_Ok, LocalizationString.Common_Cancel, LocalizationString.Common_Name, 64, null, "");
      if (!string.IsNullOrEmpty(res))
      {
        if (await ExecuteBackgroundActionAsync(async () =>
        {
          await App.ClientService.SetMediumName(Identifier.Id, res);
        }))
        {
          // The local name changes only after the server call succeeded, so a failed call leaves
          // the old name shown.
          MessagingCenter.Send(this, $"{MsgCenterMsg.MSG_REFRESH_IDENTIFIERS}");
          Identifier.Name = res;
        }
      }
    }

    /// <summary>
    /// Rename is always shown. Identifiers whose TypeId is not 10 get Delete and nothing more. For
    /// type 10, Delete or Update depends on whether the stored barcode matches this identifier's
    /// Sid. Update stays false unless that comparison runs.
    /// </summary>
    private void SetButtonsVisible()
    {
      RenameButtonIsVisible = true;

      // Виртуальная карта
      if (Identifier.TypeId != 10)
      {
        DeleteButtonIsVisible = true;
        return;
      }

      string bc = App.Settings.Barcode;
      byte[] bcArr = null;
      try
      {
        // FromBase64String throws on null or malformed text. The empty catch leaves bcArr null, so
        // the next check treats a bad barcode like a missing one and shows Delete.
        bcArr = Convert.FromBase64String(bc);
      }
      catch
      {
        // ignored
      }

      if (bcArr == null || bcArr.Length == 0)
      {
        DeleteButtonIsVisible = true;
        return;
      }

      try
      {
        // The bytes ByteArrayHelper.GetArray returns for arguments 6 and 16 are hashed with
        // SHA-256. Both the hash and Identifier.Sid go through the same BytesToHex, so the string
        // comparison is like for like.
        var arrSid = ByteArrayHelper.GetArray(bcArr, 6, 16);
        using (var s = SHA256.Create())
        {
          string hash = ByteArrayHelper.BytesToHex(s.ComputeHash(arrSid));
          string sid = ByteArrayHelper.BytesToHex(Identifier.Sid);

          // Exactly one of the two buttons is shown. A match means the stored barcode belongs to
          // this card, so it gets Update instead of Delete.
          DeleteButtonIsVisible =  hash != sid;
          UpdateButtonIsVisible = hash == sid;
        }
      }
      catch (Exception e)
      {
        // After an exception, Delete and Update keep their default false, and only Rename is
        // visible.
        App.Log.LogError(e, nameof(SetButtonsVisible));
      }
    }

    /// <inheritdoc />
    public override void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <inheritdoc />
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      // base.Dispose runs on every call, while the flag keeps the unsubscribe to the first call.
      if (!disposed)
      {
        if (disposing)
        {
          // The unsubscribe runs only on an explicit Dispose; the finalizer path does not touch
          // MessagingCenter.
          MessagingCenter.Unsubscribe<PrivPageViewModel>(this, $"{MsgCenterMsg.MSG_REFRESH_IDENTIFIER_DETAILS}");
        }
        disposed = true;
      }
    }

    ~IdentifierDetailsPageViewModel()
    {
      Dispose(false);
    }
  }
}
