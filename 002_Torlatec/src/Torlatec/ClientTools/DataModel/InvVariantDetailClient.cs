/*
 * Wraps an inventory variant-detail record for client binding. Each editable property stores into
 * the inherited backing field and raises PropertyChanged only when the value actually changes. The
 * five variant keys feed a composite Variant string and per-key display names, so changing any key
 * also announces Variant. Photo is the stored image number, and Image and ImageReport lazily build
 * and cache a TorlatecPhoto for it in one shared field. Name and reference lookups go through
 * ClientHelper, keyed by CompanyId and the stored keys, so they are computed on each read rather
 * than stored.
 */
using Torlatec.Common;
using Torlatec.DataModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
namespace Torlatec.ClientTools.DataModel{
[ClientTable(LabelKey="InvVariantDetail")]
public class InvVariantDetailClient : InvVariantDetail, INotifyPropertyChanged, IVariant
{
    [ForeignKey(ForeignKeyTable=typeof(InvItem))]
    [Display(Name="Item", ResourceType=typeof(InventoryText)), Key, Required]    
    public override string Item
    { 
      get => _Item;
      set
      {
        // Uses plain string equality, unlike the variant keys, which compare through
        // ClientHelper.KeyEqual.
        if (_Item == value) 
            return; 
        _Item=value;
    NotifyPropertyChanged("Item");
      }    
    }

    [ForeignKey(ForeignKeyTable=typeof(InvVariant1))]
    [Key]    
    [Display(Name="Variant1", ResourceType=typeof(InvVariantClientsText))]
    public override string Variant1
    { 
      get => _Variant1;
      set
      {
        if (ClientHelper.KeyEqual(_Variant1, value)) 
            return; 
        _Variant1=value;
    NotifyPropertyChanged("Variant1");
    // The composite Variant is built from all five keys, so any key change must also notify
    // Variant. For example, setting Variant1 from "RED" to "BLUE" raises Variant1 and then
    // Variant.
    NotifyPropertyChanged("Variant"); 
      }    
    }

    [ForeignKey(ForeignKeyTable=typeof(InvVariant2))]
    [Key]    
    [Display(Name="Variant2", ResourceType=typeof(InvVariantClientsText))]
    public override string Variant2
    { 
      get => _Variant2;
      set
      {
        if (ClientHelper.KeyEqual(_Variant2, value)) 
            return; 
        _Variant2=value;
    NotifyPropertyChanged("Variant2");
    NotifyPropertyChanged("Variant"); 
      }    
    }

    [ForeignKey(ForeignKeyTable=typeof(InvVariant3))]
    [Key]    
    [Display(Name="Variant3", ResourceType=typeof(InvVariantClientsText))]
    public override string Variant3
    { 
      get => _Variant3;
      set
      {
        if (ClientHelper.KeyEqual(_Variant3, value)) 
            return; 
        _Variant3=value;
    NotifyPropertyChanged("Variant3");
    NotifyPropertyChanged("Variant"); 
      }    
    }

    [ForeignKey(ForeignKeyTable=typeof(InvVariant4))]
    [Key]    
    [Display(Name="Variant4", ResourceType=typeof(InvVariantClientsText))]
    public override string Variant4
    { 
      get => _Variant4;
      set
      {
        if (ClientHelper.KeyEqual(_Variant4, value)) 
            return; 
        _Variant4=value;
    NotifyPropertyChanged("Variant4");
    NotifyPropertyChanged("Variant"); 
      }    
    }

    [ForeignKey(ForeignKeyTable=typeof(InvVariant5))]
    [Key]    
    [Display(Name="Variant5", ResourceType=typeof(InvVariantClientsText))]
    public override string Variant5
    { 
      get => _Variant5;
      set
      {
        if (ClientHelper.KeyEqual(_Variant5, value)) 
            return; 
        _Variant5=value;
    NotifyPropertyChanged("Variant5");
    NotifyPropertyChanged("Variant"); 
      }    
    }

    [Display(Name="EAN", ResourceType=typeof(DCAccountText)), StringLength(20)]
    public override string EAN
    { 
      get => _EAN;
      set
      {
        if (_EAN == value) 
            return; 
        _EAN=value;
    NotifyPropertyChanged("EAN");
      }    
    }

    [Display(Name="CostPrice", ResourceType=typeof(DCOrderText))]
    public override double CostPrice
    { 
      get => _CostPrice;
      set
      {
        if (_CostPrice == value) 
            return; 
        _CostPrice=value;
    NotifyPropertyChanged("CostPrice");
      }    
    }

    [Display(Name="Variant", ResourceType=typeof(InvVariantClientsText)), NoSQL]
    public new string Variant
    { 
        // Computed from the current keys on every read and never stored; the setter hands the
        // whole string, with this record, to InvVariant.SetMultiVariant.
        get { return InvVariant.VariantStr(this); }
        set { InvVariant.SetMultiVariant(this, value); }
    }

    [Display(Name = "VariantNames", ResourceType = typeof(InvVariantClientsText)), NoSQL]
    public new string VariantName => InvVariant.VariantNameStr(this);

    [Display(Name = "Variant1Name", ResourceType = typeof(InvVariantClientsText)), NoSQL]
    public new string Variant1Name => ClientHelper.GetName(CompanyId, typeof(InvVariant1), _Variant1);

    [Display(Name = "Variant2Name", ResourceType = typeof(InvVariantClientsText)), NoSQL]
    public new string Variant2Name => ClientHelper.GetName(CompanyId, typeof(InvVariant2), _Variant2);

    [Display(Name = "Variant3Name", ResourceType = typeof(InvVariantClientsText)), NoSQL]
    public new string Variant3Name => ClientHelper.GetName(CompanyId, typeof(InvVariant3), _Variant3);

    [Display(Name = "Variant4Name", ResourceType = typeof(InvVariantClientsText)), NoSQL]
    public new string Variant4Name => ClientHelper.GetName(CompanyId, typeof(InvVariant4), _Variant4);

    [Display(Name = "Variant5Name", ResourceType = typeof(InvVariantClientsText)), NoSQL]
    public new string Variant5Name => ClientHelper.GetName(CompanyId, typeof(InvVariant5), _Variant5);

    [Display(Name="Photo", ResourceType=typeof(InventoryText))]
    public override int Photo
    { 
      get => _Photo;
      set
      {
        if (_Photo == value) 
            return; 
        _Photo=value;
    NotifyPropertyChanged("Photo");
    // Image depends on _Photo, so a new photo number must also tell bindings to re-read Image.
    NotifyPropertyChanged("Image");
      }    
    }

    /// <summary>
    /// A single cache slot shared by both Image and ImageReport.
    /// </summary>
    TorlatecPhoto _img;

    [Display(Name="Image", ResourceType=typeof(InventoryText))]
    [NoSQL]
    public TorlatecPhoto Image
    {
       // A photo number of zero means no photo and yields null. Otherwise the cached object is
       // reused only while its _photo still equals _Photo; after Photo changes, the next read
       // builds a new TorlatecPhoto and caches it.
       get { return this._Photo == 0 ? null : (_img != null && _img._photo == this._Photo) ? _img : (_img = new TorlatecPhoto(this, false)); }
       set
       {
           if (object.ReferenceEquals(_img, value))
               return;
           // The getter still checks _photo against _Photo, so an assigned object is returned only
           // while its photo number matches.
           _img = value;
        NotifyPropertyChanged("Image");
       }
    }

    [Display(Name = "ImageReport", ResourceType = typeof(InventoryText))]
    [NoSQL]
    public TorlatecPhoto ImageReport
    {
        // Caches the same way as Image but builds with true. Because both share _img, whichever
        // getter builds first fixes the constructor flag of the object both return until _Photo
        // changes.
        get { return this._Photo == 0 ? null : (_img != null && _img._photo == this._Photo) ? _img : (_img = new TorlatecPhoto(this, true)); }
        set
        {
            if (object.ReferenceEquals(_img, value))
                return;
            _img = value;
            NotifyPropertyChanged("ImageReport");
        }
    }

    [Reporting]
    public InvItemClient InvItem => ClientHelper.GetRefClient<InvItemClient>(CompanyId, typeof(InvItem), _Item);
    public event PropertyChangedEventHandler PropertyChanged;
    public void NotifyPropertyChanged(string propertyName) 
    {
      // With no subscribers the event is null, so this check avoids a NullReferenceException.
      if (PropertyChanged!= null) 
          PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
    /// <summary>
    /// Exposes the record itself as the holder of its calculated fields.
    /// </summary>
    public object CalculatedFields => this;
    [Reporting]
    public CompanyClient CompanyRef => Global.CompanyRef(CompanyId);
}}
