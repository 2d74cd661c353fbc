using System.ComponentModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Ledger account as listed on a closing sheet. There is no separate closing-sheet
    /// account record: ClosingSheetAccountSearch sorts these by _Account and its non-generic
    /// overload casts them to GLAccount, so the account record is the base.
    /// </summary>
    public class GLAccountClosingSheetClient : Torlatec.DataModel.GLAccount, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
