/*
 * Client-side bindable wrapper over a debtor's project task group link. The Account and Group
 * setters store into the inherited fields and raise change notices. AccountName, DebtorRef and
 * TaskGroupRef are resolved from those keys through ClientHelper, using the record's CompanyId, on
 * every read, with no cache kept here.
 */
using Torlatec.DataModel;
using Torlatec.Common;
using System.ComponentModel.DataAnnotations;

namespace Torlatec.ClientTools.DataModel
{
  public class DebtorProjTaskGroupClient : DebtorProjTaskGroup, System.ComponentModel.INotifyPropertyChanged
  {
    [ForeignKey(ForeignKeyTable = typeof(Debtor)), Display(Name = "DAccount", ResourceType = typeof(DCOrderText))]
    public string Account
    {
      get { return _Account; }
      // AccountName is derived from the account key, so it is announced as well; without that,
      // bound views would keep showing the old name.
      set { _Account = value; NotifyPropertyChanged("Account"); NotifyPropertyChanged("AccountName"); }
    }
    [ForeignKey(ForeignKeyTable = typeof(PrTaskGroup))]
    [Display(Name = "Group", ResourceType = typeof(DCGroupText))]
    public string Group
    {
      get { return _Group; }
      set { _Group = value; NotifyPropertyChanged("Group"); }
    }
    [Display(Name = "AccountName", ResourceType = typeof(DCOrderText)), NoSQL]
    public string AccountName { get { return ClientHelper.GetName(CompanyId, typeof(Debtor), _Account); } }
    [Reporting]
    public DebtorClient DebtorRef { get { return ClientHelper.GetRefClient<DebtorClient>(this.CompanyId, typeof(Debtor), _Account); } }
    [Reporting]
    public PrTaskGroupClient TaskGroupRef { get { return ClientHelper.GetRefClient<PrTaskGroupClient>(this.CompanyId, typeof(PrTaskGroup), _Group); } }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    public void NotifyPropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }
  }
}
