using System;
using System.IO;
using DevExpress.Xpo;
using SolleVik.Core;

namespace MarketingBO.FileAndXpo
{
    /// <summary>
    /// One shape record of a file layer: its geometry bytes from the data file and, as DbObject,
    /// the attached XPO row that holds its attributes. A record read from the files loads that row
    /// only when DbObject is first read, by the Oid its index entry names.
    /// </summary>
    public class FileShapeStorage : IShapeStorage
    {
        private XPObject _DbObject;
        private UnitOfWork _UnitOfWork;
        private StreamFiler _IdxStream;
        private Type _DbStorageType;

        public int RecordNo { get; set; }
        public int TypeID { get; set; }
        public bool Deleted { get; set; }
        public double Xmin { get; set; }
        public double Ymin { get; set; }
        public double Xmax { get; set; }
        public double Ymax { get; set; }
        public int NumPoints { get; set; }
        public int NumParts { get; set; }
        public byte[] Geometry { get; set; }

        public XPObject DbObject
        {
            get
            {
                if (_DbObject == null && _UnitOfWork != null)
                {
                    FileIndexData idx = new FileIndexData();
                    lock (FileLayerStorage.locker)
                    {
                        _IdxStream.Stream.Seek(RecordNo * FileIndexData.Size(), SeekOrigin.Begin);
                        idx.LoadFromStream(_IdxStream.Reader);
                    }
                    _DbObject = (XPObject)((Session)_UnitOfWork).GetObjectByKey(_DbStorageType, idx.Oid);
                    _UnitOfWork = null;
                }
                return _DbObject;
            }
            set
            {
                _DbObject = value;
                _UnitOfWork = null;
            }
        }

        public void SetDelayedDbObject(UnitOfWork unitOfWork, StreamFiler idxStream, Type dbStorageType)
        {
            _DbObject = null;
            _UnitOfWork = unitOfWork;
            _IdxStream = idxStream;
            _DbStorageType = dbStorageType;
        }
    }
}
