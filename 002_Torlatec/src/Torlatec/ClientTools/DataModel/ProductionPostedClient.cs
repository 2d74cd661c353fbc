/*
 * Presents posted production entries to the client as a mostly read-only record and supplies a
 * comparer for ordering them. Key and amount properties expose only getters over the inherited
 * fields, while BatchNumber and Remark stay editable and raise PropertyChanged. Name and reference
 * properties resolve the stored item, debtor and project keys through ClientHelper for the
 * record's CompanyId on each read. Decimals does the same to pick the item's quantity precision.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Torlatec.Common;
using Torlatec.DataModel;
using System.ComponentModel.DataAnnotations;

namespace Torlatec.ClientTools.DataModel
{
/// <summary>
/// Orders by newest date first, then by higher line number first, then by item ascending.
/// </summary>
public class ProductionPostedSort : System.Collections.IComparer
{
    public int Compare(object _x, object _y)
    {
        // Both arguments must be ProductionPosted; anything else throws an InvalidCastException.
        var x = (ProductionPosted)_x;
        var y = (ProductionPosted)_y;
        // The arguments are swapped so that dates sort descending.
        int result = DateTime.Compare(y._Date, x._Date);
        if (result != 0)
            return result;
        result = y._LineNumber - x._LineNumber;
        if (result != 0)
            return result;
        // string.Compare treats null as less than any string, so among ties, entries without an
        // item come first.
        return string.Compare(x._Item, y._Item);
    }
}
[ClientTable(LabelKey="ProductionPosted", CanInsert=false)]
public class ProductionPostedClient : ProductionPosted, INotifyPropertyChanged
{

    [ForeignKey(ForeignKeyTable=typeof(InvItem))]
    [Display(Name="Item", ResourceType=typeof(InventoryText)), Key]
    public override string Item { get { return _Item; } }

    [Display(Name="Qty", ResourceType=typeof(DCOrderText))]
    public override double Qty { get { return _Qty; } }

    [Display(Name="Date", ResourceType=typeof(DCOrderText)), Key]
    public new DateTime Date { get { return _Date; } }

    [Display(Name="LineNumber", ResourceType=typeof(GLDailyJournalText)), Key]
    public new int LineNumber { get { return _LineNumber; } }

    [Display(Name="ProductionNumber", ResourceType=typeof(DCOrderText))]
    public new int OrderNumber { get { return _OrderNumber; } }

    [Display(Name="JournalPostedId", ResourceType=typeof(GLDailyJournalText))]
    public override int JournalPostedId { get { return _JournalPostedId; } }

    [Display(Name="Voucher", ResourceType=typeof(GLDailyJournalText))]
    public new int Voucher { get { return _Voucher; } }

    [Display(Name="BatchNumber", ResourceType=typeof(DCOrderText))]
    public override string BatchNumber
    {
      get { return _BatchNumber; }
      set 
      { 
        // Every assignment notifies, even when the value is unchanged.
        _BatchNumber = value;
        NotifyPropertyChanged("BatchNumber");
      }
    }

    [ForeignKey(ForeignKeyTable=typeof(Debtor))]
    [Display(Name="DAccount", ResourceType=typeof(DCOrderText))]
    public override string Account { get { return _Account; } }

    [NoSQL]
    [Display(Name="Name", ResourceType=typeof(GLTableText))]
    public new string AccountName => ClientHelper.GetName(CompanyId, typeof(Debtor), _Account);

    [Display(Name="Remark", ResourceType=typeof(DCOrderText))]
    public override string Remark
    {
      get { return _Remark; }
      set 
      {  
        _Remark = value;
        NotifyPropertyChanged("Remark");
      }
    }

    [ForeignKey(ForeignKeyTable=typeof(Project))]
    [Display(Name="Project", ResourceType=typeof(ProjectTransClientText))]
    public new string Project { get { return _Project; } }

    [Display(Name = "ProjectName", ResourceType = typeof(ProjectTransClientText)), NoSQL]
    public new string ProjectName => ClientHelper.GetName(CompanyId, typeof(Project), _Project);

    [ForeignKey(ForeignKeyTable=typeof(DebtorOrder))]
    [Display(Name="SalesOrder", ResourceType=typeof(DCOrderText))]
    public override int RelatedOrder { get { return _RelatedOrder; } }


    public int Decimals
    {
        get
        {
            // Falls back to 2 decimals when there is no item key or the item is not found.
            if (_Item != null)
            {
                var item = ClientHelper.GetRef(CompanyId, typeof(InvItem), _Item);
                if (item != null)
                    return ((InvItem)item)._Decimals;
            }
            return 2;
        }
    }
    public IEnumerable<ProductionPostedTransClient> Lines { get; set; }
    public IEnumerable<InvBOMClient> BOMs { get; set; }

    [Reporting]
    public InvTransClient Transaction => Trans;

    [Reporting]
    public InvItemClient ItemRef => ClientHelper.GetRefClient<InvItemClient>(CompanyId, typeof(InvItem), _Item);
    [Reporting]
    public DebtorClient Debtor => ClientHelper.GetRefClient<DebtorClient>(CompanyId, typeof(Debtor), _Account);
    [Reporting]
    public ProjectClient ProjectRef => ClientHelper.GetRefClient<ProjectClient>(CompanyId, typeof(Project), _Project);
    public event PropertyChangedEventHandler PropertyChanged;
    public void NotifyPropertyChanged(string propertyName) 
    {
      if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
    public object CalculatedFields => this;
    [Reporting]
    public CompanyClient CompanyRef => Global.CompanyRef(CompanyId);
}
}
