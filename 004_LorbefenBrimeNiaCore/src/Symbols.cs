/*
 * Keeps an ordered list of symbols tied to a file name and stores it in a binary format: three
 * Int32 header fields (id, version, count) followed by each symbol's own data. Loading clears the
 * list and checks id and version. On a mismatch it reports through Globals.GisError and stops;
 * otherwise it reads the symbols, adds a default one if none were read and raises Change. Setting
 * Active to true opens the file, and setting it to false clears the list.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace Lorbefen.BrimeNia.Core
{
    public class Symbols : List<Symbol>
    {
        #region Constructors and Destructor

        /// <summary>
        /// Starts with a default file name and one default symbol, so the list is not empty.
        /// </summary>
        public Symbols()
            : base()
        {
            _FileName = "Symbols.gnsym";
            EnsureOne();
        }

        /// <summary>
        /// When ensureOne is false the list starts empty.
        /// </summary>
        public Symbols(string fileName, bool ensureOne)
            : base()
        {
            _FileName = fileName;
            if (ensureOne) EnsureOne();
        }

        #endregion

        #region Private Declarations

        /// <summary>
        /// Value the first header field of a file must hold.
        /// </summary>
        private const int SYMBOL_ID = 0x2013; // 8211
        /// <summary>
        /// Files with any other version are rejected, not converted.
        /// </summary>
        private const int SYMBOL_VERSION_NUMBER = 100;

        // fields

        private bool _Active;
        private string _FileName;
        /// <summary>
        /// Raised after a successful load; Add, Delete and the reorder methods do not raise it.
        /// </summary>
        public SymbolsChange Change;

        #endregion

        #region Public Properties

        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

        #endregion

        #region Public Methods

        public Symbol this[string name]
        {
            get { return SymbolFromName(name); }
        }

        //name--symbolName
        public Symbol SymbolFromName(string symbolName)
        {
            // Returns the first symbol whose name matches ignoring case, or null.
            for (int i = 0; i < this.Count; i++)
                if (string.Compare(this[i].Name, symbolName, true) == 0)
                    return this[i];
            return null;
        }

        public void CopyFrom(Symbols source)
        {
            // Replaces the contents; each source symbol is copied into a new Symbol owned by this
            // list.
            Clear();
            FileName = source.FileName;
            for (int i = 0; i < source.Count; i++)
            {
                Symbol symbol = new Symbol(this);
                symbol.CopyFrom(source[i]);
                this.Add(symbol);
            }
        }

        /// <summary>
        /// Indexes outside the list throw ArgumentOutOfRangeException from the List indexer.
        /// </summary>
        public void Exchange(int index1, int index2)
        {
            Symbol temp = this[index1];
            this[index1] = this[index2];
            this[index2] = temp;
        }

        public void MoveUp(int index)
        {
            // Moves the item one place towards index 0; out-of-range indexes, including 0, are
            // ignored.
            if (index < 1 || index > Count - 1)
                return;
            Exchange(index, index - 1);
        }

        public void MoveDown(int index)
        {
            if (index < 0 || index > Count - 2)
                return;
            Exchange(index, index + 1);
        }

        /// <summary>
        /// Moves the item to the end and shifts the later ones down, e.g. BringToTop(1) on A,B,C,D
        /// gives A,C,D,B.
        /// </summary>
        public void BringToTop(int index)
        {
            if (index < 0 || index > Count - 1)
                return;
            Symbol temp = this[index];
            for (int i = index; i < Count - 1; i++)
                this[i] = this[i + 1];
            this[Count - 1] = temp;
        }

        /// <summary>
        /// Moves the item to index 0 and shifts the earlier ones up, e.g. SendToBack(2) on A,B,C,D
        /// gives C,A,B,D.
        /// </summary>
        public void SendToBack(int index)
        {
            if (index < 0 || index > Count - 1)
                return;
            Symbol temp = this[index];
            for (int i = index; i > 0; i--)
                this[i] = this[i - 1];
            this[0] = temp;
        }

        public virtual void EnsureOne()
        {
            if (this.Count > 0)
                return;
            // Default symbol: one 10 by 10 rectangle with a solid black pen.
            Symbol symbol = new Symbol(this);
            BaseShape shape = new RectangleShape(new PointReal(0, 0), new PointReal(10, 10));
            shape.PenStyle.Style = LineStyle.Solid;
            shape.PenStyle.Color = System.Drawing.Color.Black;
            symbol.Add(shape);
            this.Add(symbol);
        }

        public virtual void LoadFromStream(BinaryReader r)
        {
            SymbolsHeader hdr = new SymbolsHeader();
            // Cleared before the header is read, so a rejected file leaves the list empty.
            this.Clear();
            hdr.LoadFromStream(r);
            if (hdr.HeaderID != SYMBOL_ID)
            {
                Globals.GisError(StringManager.Strings.Symbols_InvalidFile);
                return;
            }
            //We only deal with symbol files which have same version number.
            if (hdr.Version != SYMBOL_VERSION_NUMBER)
            {
                Globals.GisError(StringManager.Strings.Symbols_VersionMismatch);
                return;
            }

            // The header count decides how many symbols are read, and Symbol(this, r) reads one
            // symbol's data per pass.
            for (int i = 1; i <= hdr.RecordCount; i++)
            {
                Symbol sym = new Symbol(this, r);
                this.Add(sym);
            }
            // A file with no symbols still yields the default symbol.
            EnsureOne();
            if (Change != null) Change();
        }

        public virtual void SaveToStream(BinaryWriter w)
        {
            SymbolsHeader hdr = new SymbolsHeader();

            hdr.HeaderID = SYMBOL_ID;
            hdr.Version = SYMBOL_VERSION_NUMBER;
            hdr.RecordCount = Count;
            hdr.SaveToStream(w);
            for (int i = 0; i < Count; i++)
                this[i].SaveToStream(w);
        }

        /// <summary>
        /// Hides List.Add, so calls through a List&lt;Symbol&gt; reference skip these steps. An
        /// empty name becomes Element n, where n is the index the symbol gets; the third symbol
        /// added is Element 2.
        /// </summary>
        public new int Add(Symbol item)
        {
            item.Symbols = this;
            if (item.Name.Length == 0)
                item.Name = String.Format("Element {0}", //$NON-NLS-1$
                    this.Count);

            base.Add(item);
            return Count - 1;
        }

        public void Delete(int index)
        {
            base.RemoveAt(index);
        }

        public int IndexOfName(string name)
        {
            for (int i = 0; i < Count; i++)
            {
                // Null names are skipped; -1 is returned when no name matches ignoring case.
                Symbol sym = (Symbol)this[i];
                if (sym.Name != null &&
                    (string.Compare(sym.Name, name, true) == 0))
                    return i;
            }
            return -1;
        }

        public void LoadFromFile(string fileName)
        {
            FileName = fileName;
            Open();
        }

        public void SaveToFile(string fileName)
        {
            FileName = fileName;
            Save();
        }

        public void Open()
        {
            // A missing file is not an error: the list stays unchanged.
            if (string.IsNullOrEmpty(FileName) || FileName.Length == 0 || !File.Exists(FileName))
                return;
            // FileShare.ReadWrite lets other handles keep the file open for writing; the finally
            // block closes reader and stream even when loading throws.
            FileStream s = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            BinaryReader r = new BinaryReader(s);
            try
            {
                LoadFromStream(r);
            }
            finally
            {
                r.Close();
                s.Close();
            }
        }

        public void Save()
        {
            if (FileName.Length == 0)
                return;
            SaveAs(FileName);
        }

        public void SaveAs(string fileName)
        {
            FileStream s = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            BinaryWriter w = new BinaryWriter(s);
            try
            {
                SaveToStream(w);
                // FileName changes only after the data was written without an exception.
                FileName = fileName;
            }
            finally
            {
                w.Close();
                s.Close();
            }
        }

        public void Close()
        {
            // Leaves the list empty; unlike loading, this adds no default symbol.
            Clear();
        }

        #endregion

        #region Public Properties

        public bool Active
        {
            get { return _Active; }
            set
            {
                // Setting the current value does nothing, so the file is not reloaded.
                if (_Active == value) return;
                _Active = value;
                if (_Active)
                    Open();
                else
                    Close();
            }
        }
        #endregion
    }


    /// <summary>The header of a symbols file: its id, version and number of symbols.</summary>
    public class SymbolsHeader
    {
        public int HeaderID;
        public int Version;
        public int RecordCount;

        /// <summary>
        /// Reads the fields in the order SaveToStream writes them.
        /// </summary>
        public void LoadFromStream(BinaryReader r)
        {
            HeaderID = r.ReadInt32();
            Version = r.ReadInt32();
            RecordCount = r.ReadInt32();
        }

        public void SaveToStream(BinaryWriter w)
        {
            w.Write(HeaderID);
            w.Write(Version);
            w.Write(RecordCount);
        }
    }
}
