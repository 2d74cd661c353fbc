/*
 * Holds client-side models for user-defined table properties and per-table property values, plus
 * helpers to sort and read those values. TablePropertyClient and TableValueClient wrap stored
 * records as bindable objects whose setters write the base field and raise PropertyChanged.
 * TableValueSort orders TableValue records by table id and then by property name. On an array in
 * that order, TableValueReader and TableValueEnumerator walk the run of values for one table,
 * starting at a given index and stopping at the first entry of another table or at the end of the
 * array.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.ClientTools;
using System.ComponentModel;
using TorlatecClient.Utilities;
using Torlatec.DataModel;
using Torlatec.ClientTools.Util;
using System.ComponentModel.DataAnnotations;
using System.Collections;

namespace Torlatec.ClientTools.DataModel
{
    public class TablePropertyClient : TableProperty, INotifyPropertyChanged
    {
        public TorlatecBaseEntity master;

        [StringLength(20)]
        [Display(Name = "Name", ResourceType = typeof(TableFieldsText))]
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }
        [StringLength(50)]
        [Display(Name = "Prompt", ResourceType = typeof(TableFieldsText))]
        public string Prompt
        {
            get { return _Prompt; }
            set
            {
                _Prompt = value;
                NotifyPropertyChanged("Prompt");
            }
        }

        /// <summary>
        /// The text shown is the entry of the CustomTypeCodes list at the stored enum's integer
        /// position. The setter maps text back through IndexOf and ignores null.
        /// </summary>
        [AppEnum(EnumName = "CustomTypeCodes", Enumtype = typeof(CustomTypeCode), MinSelectedIndex = 1)]
        [Display(Name = "Type", ResourceType = typeof(TableFieldsText))]
        public string Type
        {
            get { return Torlatec.ClientTools.AppEnums.CustomTypeCodes.ToString((int)_PropertyType); }
            set
            {
                if (value == null)
                    return;
                _PropertyType = (CustomTypeCode)Torlatec.ClientTools.AppEnums.CustomTypeCodes.IndexOf(value);
                NotifyPropertyChanged("Type");
            }
        }

        [StringLength(20)]
        [Display(Name = "Format", ResourceType = typeof(TableFieldsText))]
        public string Format
        {
            get { return _Format; }
            set
            {
                _Format = value;
                NotifyPropertyChanged("Format");
            }
        }
        [StringLength(30)]
        [Display(Name = "GroupName", ResourceType = typeof(TableFieldsText))]
        public string GroupName
        {
            get { return _GroupName; }
            set
            {
                _GroupName = value;
                NotifyPropertyChanged("GroupName");
            }
        }
        [StringLength(2000)]
        [Display(Name = "Script", ResourceType = typeof(TableFieldsText))]
        public string Script
        {
            get { return _Script; }
            set
            {
                _Script = value;
                NotifyPropertyChanged("Script");
            }
        }

        [StringLength(200)]
        [Display(Name = "OnPropertyChange", ResourceType = typeof(TableFieldsText))]
        public string OnPropertyChange
        {
            get { return _OnPropertyChange; }
            set
            {
                _OnPropertyChange = value;
                NotifyPropertyChanged("OnPropertyChange");
            }
        }

        [Display(Name = "OnlyRunOnPropertyChange", ResourceType = typeof(TableFieldsText))]
        public bool OnlyRunOnPropertyChange
        {
            get { return _OnlyRunOnPropertyChange; }
            set
            {
                _OnlyRunOnPropertyChange = value;
                NotifyPropertyChanged("OnlyRunOnPropertyChange");
            }
        }
        [Display(Name = "Hide", ResourceType = typeof(TableFieldsText))]
        public bool Hide
        {
            get { return _Hide; }
            set
            {
                _Hide = value;
                NotifyPropertyChanged("Hide");
            }
        }

        [Display(Name = "IsCSharp", ResourceType = typeof(TableFieldsText))]
        public bool IsCSharp
        {
            get { return _IsCSharp; }
            set 
            {
                _IsCSharp = value; 
                NotifyPropertyChanged("IsCSharp"); 
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        
        /// <summary>
        /// Returns the instance itself, so calculated-field bindings resolve against its own
        /// properties.
        /// </summary>
        public object CalculatedFields { get { return this; } }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(base.CompanyId); } }        
    }
        
    /// <summary>
    /// Enumerates a contiguous run of TableValue entries for one table inside a shared array,
    /// without copying it. The array must be ordered so that entries of the same table sit
    /// together, as TableValueSort produces. Entries of the wanted table that come before start are
    /// never seen.
    /// </summary>
    public class TableValueEnumerator : System.Collections.Generic.IEnumerator<TableValue>, System.Collections.IEnumerator
    {
        TableValue[] arr;
        int start;
        int TableId;
        /// <summary>
        /// pos is -1 before the first MoveNext and after Reset.
        /// </summary>
        int pos;
        /// <summary>
        /// Stays 0 when the array is null, so enumeration ends on the first MoveNext.
        /// </summary>
        int len;

        public TableValueEnumerator(TableValue[] arr, int start, int TableId)
        {
            this.arr = arr;
            this.start = start;
            this.TableId = TableId;
            pos = -1;
            if (arr != null)
                len = arr.Length;
        }


        TableValue System.Collections.Generic.IEnumerator<TableValue>.Current
        {
            // Reads the current element directly; it is valid only after MoveNext has returned
            // true.
            get { return arr[pos]; }
        }

        public object Current
        {
            get { return arr[pos]; }
        }

        /// <summary>
        /// The first call jumps to start, and later calls step one forward. Enumeration ends at the
        /// end of the array or at the first entry whose TableId differs. Example: with TableIds
        /// [3,5,5,7], start 1 and TableId 5, it yields indexes 1 and 2, and the call that reaches
        /// index 3 returns false.
        /// </summary>
        public bool MoveNext()
        {
            if (pos >= 0)
                pos++;
            else
                pos = start;
            if (pos >= len)
                return false;

            if (arr[pos].TableId != TableId)
                return false;
            return true;
        }

        public void Reset()
        {
            // Returns to the state before the first MoveNext, so the next call restarts at start.
            pos = -1;
        }

        /// <summary>
        /// Required by IEnumerator&lt;T&gt;; there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Each GetEnumerator call creates a fresh TableValueEnumerator, so the reader can be
    /// enumerated more than once. The ClassId given here is matched against each entry's TableId.
    /// The parameterless constructor leaves the array null, which yields an empty sequence.
    /// </summary>
    public class TableValueReader : System.Collections.Generic.IEnumerable<TableValue>
    {
        TableValue[] arr;
        int start;
        int ClassId;
        public TableValueReader() { }
        public TableValueReader(TableValue[] arr, int start, int ClassId)
        {
            this.arr = arr;
            this.start = start;
            this.ClassId = ClassId;
        }

        public System.Collections.Generic.IEnumerator<TableValue> GetEnumerator()
        {
            return new TableValueEnumerator(arr, start, ClassId);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new TableValueEnumerator(arr, start, ClassId);
        }
    }

    public class TableValueSort : System.Collections.Generic.IComparer<TableValue>, System.Collections.IComparer
    {
        public int Compare(object _x, object _y)
        {
            // The non-generic entry point casts both arguments and delegates to the typed
            // overload.
            return Compare((TableValue)_x, (TableValue)_y);
        }

        public int Compare(TableValue x, TableValue y)
        {
            int dif;
            // The table id is the primary key. Within the same table, property names are compared
            // with string.Compare, which is culture-sensitive and case-sensitive and orders null
            // before any string.
            dif = x.TableId - y.TableId;
            if (dif != 0)
                return dif;
            return string.Compare(x._Property, y._Property);
        }
    }

    public class TableValueClient : TableValue, INotifyPropertyChanged
    {
        [Display(Name = "Name", ResourceType = typeof(TableFieldsText))]
        [Key]
        public string Table 
        { 
            get
            { 
                // Maps the stored class id to its base type through Global and returns that type's
                // name, or null when the id is unknown.
                var cl = Global.ClassId2BaseType(_TableId);
                if (cl != null)
                    return cl.Name;
                return null;
            }
            set
            {
                // Resolves the table name to a client type and creates a throwaway instance only
                // to read its ClassId(). If the name is unknown, or the instance is not a
                // TorlatecBaseEntity, _TableId stays as it was and no change is raised.
                var type = Global.GetClientTableType(value);
                if (type != null)
                {
                    var tableData = Activator.CreateInstance(type) as TorlatecBaseEntity;
                    if (tableData != null)
                    {
                        base._TableId = tableData.ClassId();
                        // When the class id is 61 and the instance is a TableData, the stored id
                        // becomes the value returned by its UserFieldTableId() instead.
                        if (base._TableId == 61)
                        {
                            var user = tableData as Torlatec.DataModel.TableData;
                            if (user != null)
                                base._TableId = user.UserFieldTableId();
                        }
                        // Table and TableNo both read _TableId, so both are announced.
                        this.NotifyPropertyChanged("Table");
                        this.NotifyPropertyChanged("TableNo");
                    }
                }
            }
        }

        [Display(Name = "TableNo", ResourceType = typeof(TableFieldsText))]
        [Key][Required]
        public int TableNo 
        { 
            get { return _TableId; }
            set
            {
                // Only TableNo is announced here, even though Table is derived from the same
                // _TableId.
                _TableId = value;
                NotifyPropertyChanged("TableNo");
            }
        }

        [StringLength(50)]
        [Display(Name = "Property", ResourceType = typeof(TableFieldsText))]
        [Key]
        [Required]
        public string Property
        {
            get { return _Property; }
            set 
            { 
                _Property = value;
                NotifyPropertyChanged("Property");
            }
        }
        
        [StringLength(50)]
        [Display(Name = "Value", ResourceType = typeof(TableFieldsText))]
        public string Value
        {
            get { return _Value; }
            set 
            { 
                _Value = value;
                NotifyPropertyChanged("Value");
            }
        }

        [Display(Name = "Mandatory", ResourceType = typeof(TableFieldsText))]
        public bool Mandatory
        {
            get { return _Mandatory; }
            set
            {
                _Mandatory = value;
                NotifyPropertyChanged("Mandatory");
            }
        }
        [Display(Name = "Hide", ResourceType = typeof(TableFieldsText))]
        public bool Hide
        {
            get { return _Hide; }
            set
            {
                _Hide = value;
                NotifyPropertyChanged("Hide");
            }
        }

        [Display(Name = "ShowInDropdown", ResourceType = typeof(TableFieldsText))]
        public bool ShowInDropdown
        {
            get { return _ShowInDropdown; }
            set
            {
                _ShowInDropdown = value;
                NotifyPropertyChanged("ShowInDropdown");
            }
        }

        [Display(Name = "BlockedOnEdit", ResourceType = typeof(TableFieldsText))]
        public bool BlockedOnEdit
        {
            get { return _BlockedOnEdit; }
            set
            {
                _BlockedOnEdit = value;
                NotifyPropertyChanged("BlockedOnEdit");
            }
        }

        [Display(Name = "RemoveCheckmarkInHeader", ResourceType = typeof(TableFieldsText))]
        public bool RemoveCheckmarkInHeader
        {
            get { return _RemoveCheckmarkInHeader; }
            set
            {
                _RemoveCheckmarkInHeader = value;
                NotifyPropertyChanged("RemoveCheckmarkInHeader");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public object CalculatedFields { get { return this; } }

        /// <summary>
        /// Looked up from CompanyId through Global.CompanyRef on every read.
        /// </summary>
        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(base.CompanyId); } }        
    }
}
