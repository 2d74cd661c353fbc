using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Enum ChargeTypeNames
    /// </summary>
    public enum ChargeTypeNames 
    { 
        Continous = 1,
        Usage = 2,
    }

    /// <summary>
    /// Class SubscriptionCharge
    /// </summary>
    public class SubscriptionCharge : TorlatecChildEntity
    {
        private int _CompanyId;
        private int _Sid;
		private byte _Flags;
		public byte _Line;
        public double _Amount;
        public string _Text;
        public SubscriptionProduct _Product;

        /// <summary>
        /// If set, the master is set, else it should be set in the write
        /// </summary>
        /// <returns></returns>
        public bool MasterIsSet()
        {
            return _Sid != 0;
        }
        /// <summary>
        /// Method GetMaster
        /// </summary>
        /// <returns>Type of the master</returns>
        public Type GetMaster()
        {
            return typeof(Subscription);
        }
        /// <summary>
        /// Method SetMaster
        /// </summary>
        /// <param name="MasterEntity">MasterEntity is of type TorlatecBaseEntity</param>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var masterRec = MasterEntity as Subscription;
            if (masterRec != null)
                _Sid = masterRec.Sid;
        }
        /// <summary>
        /// The low two bits hold the charge type, 1 or 2. A value of 0 reads back as a type that
        /// the enum does not name.
        /// </summary>
        public ChargeTypeNames _ChargeType { get { return (ChargeTypeNames)(_Flags & 3); } set { _Flags = (byte)((_Flags & 0xFC) | (byte)value); } }
        public bool _Disabled { get { return (_Flags & 4) != 0; } set { _Flags = (byte)((_Flags & ~4) | (value ? 4 : 0)); } }
        public bool _DeleteOnInvoice { get { return (_Flags & 8) != 0; } set { _Flags = (byte)((_Flags & ~8) | (value ? 8 : 0)); } }
        /// <summary>
        /// Method Equals
        /// </summary>
        /// <param name="obj">object to compare with</param>
        public override bool Equals(object obj)
        {
            var rhs = obj as SubscriptionCharge;
            if (rhs == null || (rhs._Sid == 0 || _Sid == 0))
                return this == rhs;
            return (_Sid == rhs._Sid && _Line == rhs._Line);
        }
        /// <summary>
        /// The hash is _Sid*(_Line+1), so line 0 still contributes to the hash. It follows the same
        /// key as Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return _Sid * (_Line + 1);
        }

        #region Streaming Managment
        /// <summary>
        /// Method BaseEntityType
        /// </summary>
        /// <returns>Object of type Type</returns>
        public Type BaseEntityType()
        {
            return typeof(SubscriptionCharge);
        }
        /// <summary>
        /// Method Version
        /// </summary>
        /// <param name="ClientAPIVersion">ClientAPIVersion is of type int</param>
        /// <returns>Object of type int</returns>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 72)
                return 1;

            return 2;
        }
        /// <summary>
        /// Method ClassId
        /// </summary>
        /// <returns>Object of type int</returns>
        public int ClassId()
        {
            return 319;
        }
        /// <summary>
        /// Method saveFields
        /// </summary>
        /// <param name="w">w is of type CustomWriter</param>
        /// <param name='SaveVersion'>SaveVersion is of type int</param>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeNum(_Sid, w);
            w.write(_Line);
            Streaming.writeMoney(_Amount, w);
            // At version 1 the product is not written, and loadFields below reads it only from
            // version 2.
            if (SaveVersion >= 2)
                w.write((byte)_Product);
            Streaming.writeString(_Text, w);
            w.write(_Flags);
        }

        /// <summary>
        /// Method loadFields
        /// </summary>
        /// <param name="r">r is of type CustomReader</param>
        /// <param name='SavedWithVersion'>SavedWithVersion is of type int</param>
        /// <exception cref="VersionException">This exception is thrown if the Stream does not support the SavedWithVersion given</exception>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Accepts versions 1 and 2 only.
            if (SavedWithVersion < 1 || SavedWithVersion > 2)
                VersionException.Exit(this, SavedWithVersion);

            _Sid = (int)r.readNum();
            _Line = r.readByte();
            _CompanyId = r.CompanyId;
            _Amount = StreamingManager.readMoney(r);
            if (SavedWithVersion >= 2)
                _Product = (SubscriptionProduct)r.readByte();
            _Text = r.readString(100);
            _Flags = r.readByte();
        }
        #endregion

        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        public int Sid { get { return _Sid; } }
    }
}
