/*
 * Holds a text, note, number and EAN code for an item or an item name group, optionally per
 * variant combination, and streams them in save versions 2 through 6. saveFields and loadFields
 * mirror each other field by field. The version that Version derives from the client API version
 * decides whether the variant count byte, the EAN, the note and the user fields appear. User
 * fields live either as packed bytes in _CustomFields or as an unpacked TableFieldDataRow in
 * userFields. The UserField property unpacks on first use, and the typed getters and setters route
 * through it. SetMaster copies a key and the company id from a parent record, and the company id
 * is what user-field definitions are looked up by.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.DataModel;
namespace Torlatec.DataModel
{
    public class InvItemText : ITableFieldData,TorlatecChildEntity
    {
        /// <summary>
        /// Class id of the record, also passed as the table id when user-field definitions, indexes
        /// and unpacked rows are looked up for a company.
        /// </summary>
        private const int CLASSID = 135;
         
        
        /// <summary>
        /// Unpacked user-field values. This is null until UserField, SetUserFields or a setter with
        /// a non-default value creates it, and loadFields resets it when the stored bytes change or
        /// the reader is for internal use.
        /// </summary>
        private TableFieldDataRow userFields;
        /// <summary>
        /// Company the record belongs to. SetMaster, saveFields and loadFields overwrite it
        /// directly, while the CompanyId setter only fills it while it is still zero.
        /// </summary>
        int _CompanyId;
        public string _Item;
        public string _Variant1;
        public string _Variant2;
        public string _Variant3;
        public string _Variant4;
        public string _Variant5;
        public string _Text;
        public string _Note;
        public string _ItemNameGroup;
        public string _Number;
        public string _EAN;
        /// <summary>
        /// Packed user-field bytes as read from the stream. They are cleared once UserField unpacks
        /// them or SetUserFields replaces the row, and the getters and setters test them to decide
        /// whether user fields exist at all.
        /// </summary>
        private byte[] _CustomFields;
        
        /// <summary>
        /// True only when both the item name group and the item are set, although SetMaster fills
        /// just one of them per call.
        /// </summary>
        public bool MasterIsSet()
        {
            return Streaming.HasValue(_ItemNameGroup) && Streaming.HasValue(_Item);
        }
        
        public Type GetMaster()
        {
            return typeof(InvItemNameGroup);
        }

        /// <summary>
        /// Copies the company id and one key from the parent: an InvItem gives _Item, an
        /// InvItemNameGroup gives its _Name as _ItemNameGroup, and a DCAccount gives its own
        /// _ItemNameGroup. Any other entity type only sets the company id.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            if (MasterEntity is InvItem x) {
                this._Item = x._Item;
            }
            else if (MasterEntity is InvItemNameGroup ing) {
                this._ItemNameGroup = ing._Name;
            }
            else if (MasterEntity is DCAccount dcAccount) {
                this._ItemNameGroup = dcAccount._ItemNameGroup;
            }
        }
        
        public Type BaseEntityType()
        {
            return typeof(InvItemText);
        }
        
        /// <summary>
        /// Compares the item, the name group and the five variants, but not the text, number, EAN
        /// or note, when the other record has a name group or this record has an item. In every
        /// other case, including a null or non-InvItemText argument, it falls back to reference
        /// equality from object.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as InvItemText;
            if (other != null) {
                if (Streaming.HasValue(other._ItemNameGroup) || Streaming.HasValue(_Item)) {
                    return _Item == other._Item &&
                            _Variant1 == other._Variant1 && _Variant2 == other._Variant2 && _Variant3 == other._Variant3 &&
                            _Variant4 == other._Variant4 && _Variant5 == other._Variant5 &&
                            _ItemNameGroup == other._ItemNameGroup;
                }
            }
            return base.Equals(obj);
        }
        
        /// <summary>
        /// Multiplies the hashes of the same seven key fields that Equals compares, so records
        /// equal by key hash alike. The multiplication wraps silently in the default unchecked
        /// context.
        /// </summary>
        public override int GetHashCode()
        {
            return Util.GetHashCode(_ItemNameGroup) * Util.GetHashCode(_Item) *
                   Util.GetHashCode(_Variant1) * Util.GetHashCode(_Variant2) * Util.GetHashCode(_Variant3) * Util.GetHashCode(_Variant4) * Util.GetHashCode(_Variant5);
        }
        
        /// <summary>
        /// Maps the client API version to the save version used by saveFields: 81 and up gives 6,
        /// 77 to 80 gives 5, 55 to 76 gives 4, 50 to 54 gives 3, and anything lower gives 2. For
        /// example, a client at 60 gets version 4, so the EAN is written but the variant count, the
        /// note and the user fields are not.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            return ClientAPIVersion >= 81 ? 6 : ClientAPIVersion >= 77 ? 5 : ClientAPIVersion >= 55 ? 4 : ClientAPIVersion >= 50 ? 3 : 2;
        }
        
        public int ClassId()
        {
            return CLASSID;
        }
        
        /// <summary>
        /// Writes fields in the order loadFields reads them: name group, item, optional variant
        /// count, variants, text and number, then the EAN from version 3 and the note plus user
        /// fields from version 6.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeString(_ItemNameGroup, w);
            Streaming.writeString(_Item, w);
            // The variant count is the index of the highest non-null variant, and null variants
            // below it are still written with writeString. Example: with only _Variant3 set the
            // count is 3, so Variant1, Variant2 and Variant3 are all written.
            int variants;
            if (_Variant5 != null)
                variants = 5;
            else if (_Variant4 != null)
                variants = 4;
            else if (_Variant3 != null)
                variants = 3;
            else if (_Variant2 != null)
                variants = 2;
            else if (_Variant1 != null)
                variants = 1;                
            else
                variants = 0;  
            // Before version 5 there is no count byte, so exactly Variant1 and Variant2 are
            // written, matching the fixed two that loadFields assumes for those versions. Variant3
            // to Variant5 are left out of the stream.
            if (SaveVersion >= 5)
                w.write((byte)variants);
            else
                variants = 2;
            if (variants >= 1) {
                Streaming.writeString(_Variant1, w);
                if (variants >= 2) {
                    Streaming.writeString(_Variant2, w);
                    if (variants >= 3) {
                        Streaming.writeString(_Variant3, w);
                        if (variants >= 4) {
                            Streaming.writeString(_Variant4, w);
                            if (variants >= 5) {
                                Streaming.writeString(_Variant5, w);
                            }
                        }
                    }
                }
            }
            Streaming.writeString(_Text, w);
            Streaming.writeString(_Number, w);
            if (SaveVersion >= 3)
                Streaming.writeString(_EAN, w);
            // The writer's company id is taken before packing, because UserFieldDef looks up the
            // field definitions by _CompanyId.
            _CompanyId = w.CompanyId;
            var sm = SaveVersion >= 6 ? userFields?.PackFieldsInStreamingManager(UserFieldDef()) : null;
            // Unpacked user fields are packed with the current field definitions and written after
            // the note, then the packed buffer is released. Otherwise version 6 writes the note
            // and the raw bytes as they stand. Below version 6 nothing is packed, and neither
            // the note nor the fields are written.
            if (sm != null) {
                Streaming.writeString(_Note, w);
                w.writeBytes(sm);
                sm.Release();
            }
            else if (SaveVersion >= 6) {
                Streaming.writeString(_Note, w);
                Streaming.writeBytes(_CustomFields, w);
            }
        }
        
        /// <summary>
        /// Reads the layout that saveFields writes. Versions outside 2 to 6 go to
        /// VersionException.Exit.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 2 || SavedWithVersion > 6) 
                VersionException.Exit(this, SavedWithVersion);
            this._CompanyId = r.CompanyId;
            this._ItemNameGroup = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvItemNameGroup));
            this._Item = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvItem));
            // Variants beyond the stored count are set to null, so a reused instance keeps no
            // values from an earlier load. Versions before 5 always carry two.
            int variants;
            if (SavedWithVersion >= 5)
                variants = r.readByte();
            else
                variants = 2;
            if( variants >= 1) {
                this._Variant1 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvVariant1));
                if (variants >= 2) {
                    this._Variant2 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvVariant2));
                    if (variants >= 3) {
                        this._Variant3 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvVariant3));
                        if (variants >= 4) {
                            this._Variant4 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvVariant4));
                            if (variants >= 5) {
                                this._Variant5 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvVariant5));
                            }
                            else
                                this._Variant5 = null;
                        }
                        else
                            this._Variant4 = this._Variant5 = null;
                    }
                    else
                        this._Variant3 = this._Variant4 = this._Variant5 = null;
                }
                else
                    this._Variant2 = this._Variant3 = this._Variant4 = this._Variant5 = null;
            }
            else
                this._Variant1 = this._Variant2 = this._Variant3 = this._Variant4 = this._Variant5 = null;
            this._Text = Streaming.readStringClientOrg(r, _Text, 1000);
            this._Number = Streaming.readStringClientOrg(r, _Number, 40);
            if (SavedWithVersion >= 3)
                this._EAN = Streaming.readStringClientOrg(r, _EAN, 20);
            // Below version 6 the note and the user-field bytes are not in the stream, so _Note,
            // _CustomFields and userFields keep whatever they held.
            if (SavedWithVersion >= 6) {
                this._Note = Streaming.readStringClientOrg(r, _Note, 4000);
                // To optimize, read _CustomFields from reader and only create userFields if some user fields are used
                _CustomFields = Streaming.readBytes(_CustomFields, r, out bool same);
                // Unpacked fields are discarded when the bytes changed or the reader is for
                // internal use. Either way the raw bytes stay in _CustomFields for later
                // unpacking.
                if (r.InternalUse || !same)
                    userFields = null;
            }
        }
        /// <summary>
        /// Generated method, to retrieve the value of a user-field by its index.
        /// note that only user-fields which already exist in the loaded row is available.
        /// the total amount of available user-fields can be retrieved by the function UserFields.Count()
        /// </summary>
        public object GetUserFieldIdx(int index)
        {
            // An existing unpacked row wins. Otherwise the packed bytes are unpacked through
            // UserField, and when neither is present the result is null and no row is created.
            if (userFields == null) {
                // The code here is to ease the use in clients, meaning that
                // reading user-fields always completes whether the tabel has any fields or not
                if (_CustomFields != null) {
                    return UserField[index];
                }
                return null;
            }
            return userFields[index];
        }

        public Int64 GetUserFieldInt64(int index)
        {
            // Each typed getter passes the unpacked row, or unpacks it through UserField when
            // bytes exist, or passes null when the record has no user fields.
            // TableFieldDataRowBase handles the conversion and the null case.
            return TableFieldDataRowBase._getInt64(userFields ?? (_CustomFields != null ? UserField : null), index);
        }
        public DateTime GetUserFieldDateTime(int index)
        {
            return TableFieldDataRowBase._getDateTime(userFields ?? (_CustomFields != null ? UserField : null), index);
        }

        public DateTime? GetUserFieldDateTimeNull(int index)
        {
            return TableFieldDataRowBase._getDateTimeNull(userFields ?? (_CustomFields != null ? UserField : null), index);
        }

        public Double GetUserFieldDouble(int index)
        {
            return TableFieldDataRowBase._getDouble(userFields ?? (_CustomFields != null ? UserField : null), index);
        }

        public Single GetUserFieldSingle(int index)
        {
            return TableFieldDataRowBase._getSingle(userFields ?? (_CustomFields != null ? UserField : null), index);
        }
        
        public Boolean GetUserFieldBoolean(int index)
        {
            return TableFieldDataRowBase._getBoolean(userFields ?? (_CustomFields != null ? UserField : null), index);
        }

        public String GetUserFieldString(int index)
        {
            return TableFieldDataRowBase._getString(userFields ?? (_CustomFields != null ? UserField : null), index);
        }
        public Int64 GetUserFieldInt64(string Name)
        {
            // The name overloads resolve the index through GetUserFieldIndex on every call and
            // then use the index overloads.
            return GetUserFieldInt64(GetUserFieldIndex(Name));
        }
        public DateTime GetUserFieldDateTime(string Name)
        {
            return GetUserFieldDateTime(GetUserFieldIndex(Name));
        }
        public DateTime? GetUserFieldDateTimeNull(string Name)
        {
            return GetUserFieldDateTimeNull(GetUserFieldIndex(Name));
        }
        public Double GetUserFieldDouble(string Name)
        {
            return GetUserFieldDouble(GetUserFieldIndex(Name));
        }
        public Single GetUserFieldSingle(string Name)
        {
            return GetUserFieldSingle(GetUserFieldIndex(Name));
        }
        public Boolean GetUserFieldBoolean(string Name)
        {
            return GetUserFieldBoolean(GetUserFieldIndex(Name));
        }
        public String GetUserFieldString(string Name)
        {
            return GetUserFieldString(GetUserFieldIndex(Name));
        }
        public void SetUserFieldInt64(string Name, Int64 value)
        {
            SetUserFieldInt64(GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldDateTime(string Name, DateTime value)
        {
            SetUserFieldDateTime(GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldDateTimeNull(string Name, DateTime? value)
        {
            SetUserFieldDateTimeNull(GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldDouble(string Name, Double value)
        {
            SetUserFieldDouble(GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldSingle(string Name, float value)
        {
            SetUserFieldSingle(GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldBoolean(string Name, Boolean value)
        {
            SetUserFieldBoolean(GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldString(string Name, String value)
        {
            SetUserFieldString(GetUserFieldIndex(Name), value);
        }
        /// <summary>
        /// When nothing is unpacked and no bytes exist, the setters skip a default value (0 here),
        /// so no row is created just to hold a default. Any other case goes through UserField,
        /// which unpacks or creates the row. Example: on a fresh record SetUserFieldInt64(2, 0)
        /// does nothing, while SetUserFieldInt64(2, 5) creates the row and stores 5.
        /// </summary>
        public void SetUserFieldInt64(int index, Int64 value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }
        /// <summary>
        /// Here DateTime.MinValue counts as the default. The other setters treat null, 0, false and
        /// a null or empty string in the same way.
        /// </summary>
        public void SetUserFieldDateTime(int index, DateTime value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != DateTime.MinValue || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDateTimeNull(int index, DateTime? value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != null || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDouble(int index, Double value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldSingle(int index, Single value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldBoolean(int index, Boolean value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldString(int index, String value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (!string.IsNullOrEmpty(value) || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public int UserFieldTableId() { return CLASSID; }
        public TableField[] UserFieldDef()
        {
            return TableFieldDataRow.GetFieldDef(_CompanyId, CLASSID);
        }
        public int GetUserFieldIndex(string Name)
        {
            return TableField.GetUserFieldIndex(_CompanyId, CLASSID, Name);
        }
        
        public object GetUserField(string Name)
        {
            // GetUserField and SetUserField both pass the UserField property, so they unpack or
            // create the row even when no value is stored.
            return TableField.GetUserField(_CompanyId, CLASSID, UserField, Name);
        }

        public bool SetUserField(string Name, object value)
        {
            return TableField.SetUserField(_CompanyId, CLASSID, UserField, Name, value);
        }
        /// <summary>
        /// Generated method, to set the value of a user-field by its index.
        /// note that only user-fields which already exist in the loaded row is available.
        /// the total amount of available user-fields can be retrieved by the function UserFields.Count()
        /// </summary>
        public void SetUserFieldIdx(int index, object value)
        {
            // Unlike the typed setters, this always goes through UserField, so it creates the row
            // even for a null or default value.
            UserField[index] = value;
        }
        /// <summary>
        /// Generated method, to retrieve data about user-fields.
        /// note that only user-fields which already exist in the loaded row is available.
        /// the total amount of available user-fields can be retrieved by the function UserFields.Count()
        /// </summary>
        public IEnumerable<Torlatec.Script.parser.UserDefinedField> UserFields
        {
            get
            {
                return UserFieldDef();
            }
        }
        
        /// <summary>
        /// Replaces the row with the given values and drops the packed bytes, so a version 6 save
        /// packs these values instead.
        /// </summary>
        public void SetUserFields(object[] Values)
        {
            userFields = new TableFieldDataRow(Values);
            _CustomFields = null;
        }

        public TableFieldDataRow UserField
        {
            // Builds the row from _CustomFields for this company and class, even when
            // _CustomFields is null. It then clears the bytes so the row becomes the only source.
            get { if (userFields == null) { userFields = new TableFieldDataRow(_CustomFields, _CompanyId, CLASSID); _CustomFields = null; } return userFields; }
            set { userFields = value; }
        }

        public InvItemText()
        {

        }
        public int CompanyId
        {
            get { return this._CompanyId; }
            // Only the first nonzero assignment takes effect; later assignments are ignored while
            // _CompanyId is nonzero.
            set { if (this._CompanyId == 0) this._CompanyId = value; }
        }
    }
}
