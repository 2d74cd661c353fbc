/*
 * Provides the client view of a warehouse record. InvWarehouseClientText supplies localized
 * captions, looked up on each access. InvWarehouseClient wraps the inherited fields so that every
 * property assignment raises PropertyChanged. UseFor is exposed as a localized enum string rather
 * than as the stored WarehouseType value.
 */
using System;
using System.ComponentModel;
using Torlatec.Common;
using Torlatec.DataModel;
using System.ComponentModel.DataAnnotations;
namespace Torlatec.ClientTools.DataModel
{
    public class InvWarehouseClientText
    {
        public static string Name { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        public static string Warehouse { get { return Torlatec.ClientTools.Localization.lookup("Warehouse"); } }
        public static string Location { get { return Torlatec.ClientTools.Localization.lookup("Location"); } }
        public static string Sorting { get { return Torlatec.ClientTools.Localization.lookup("Sorting"); } }
        public static string WarehouseType { get { return Torlatec.ClientTools.Localization.lookup("WarehouseType"); } }
    }
[ClientTable(LabelKey="Warehouses")]
public class InvWarehouseClient : InvWarehouse, INotifyPropertyChanged
{
    [StringLength(10)]
    [Display(Name="Warehouse", ResourceType=typeof(InvWarehouseClientText)), Key, Required]
    public override string Warehouse
    { 
      get => _Warehouse;
      set 
      {
        // There is no equality check, so assigning the same value still raises a notification.
        _Warehouse = value;
        NotifyPropertyChanged("Warehouse");
      }    
    }

    [StringLength(40)]    
    [Display(Name="Name", ResourceType=typeof(InvWarehouseClientText))]
    public override string Name
    { 
      get => _Name;
      set 
      {
        _Name = value;
        NotifyPropertyChanged("Name");
      }    
    }
    [AppEnum(EnumName="WarehouseType")]
    [Display(Name="WarehouseType", ResourceType=typeof(InvWarehouseClientText))]
    public new string UseFor
    { 
      // Converts the stored enum to its text through AppEnums.WarehouseType, using the enum's
      // integer value.
      get => AppEnums.WarehouseType.ToString((int)_UseFor);
      set
      {
        // A null string is ignored and leaves the current type unchanged.
        if (value == null) 
          return;
        // The string's position in AppEnums.WarehouseType is cast back to the enum, so the list
        // order must match the WarehouseType values.
        _UseFor = (Torlatec.DataModel.WarehouseType)AppEnums.WarehouseType.IndexOf(value);
        NotifyPropertyChanged("UseFor");
      }    
    }

    [Display(Name="Sorting", ResourceType=typeof(InvWarehouseClientText))]
    public override int Sorting
    { 
      get { return _Sorting; }
      set 
      {
        _Sorting = value;
        NotifyPropertyChanged("Sorting");
      }    
    }

    public object CalculatedFields => this;
    [Reporting]
    public CompanyClient CompanyRef => Global.CompanyRef(CompanyId);
    public event PropertyChangedEventHandler PropertyChanged;
    public void NotifyPropertyChanged(string propertyName)
    {
      // Skipped when nothing is subscribed.
      if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
