/*
 * Stores a deep-zoom image pyramid in a single SQLite file: one ImageInfo row with image-wide
 * settings, one LevelInfo row per zoom level, and one Tiles row per tile holding PNG bytes.
 * DeepZoomDb owns a DbNetSession and a DbNetData. OpenFile must run first to create both, and it
 * builds the schema when the file is new. The info and level methods return null or false while no
 * session is open. The tile methods use the DbNetData object directly, so they need an open file.
 * CloseFile disposes both objects and clears the session.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using SolleVik.DataAccess;

namespace SolleVik.Core.Db
{
    /// <summary>
    /// Holds the image-wide settings stored in the ImageInfo row with ID 1. A new file seeds them
    /// as 0 by 0 pixels, 256 by 256 tiles and 0 zoom levels.
    /// </summary>
    public class DbInfo
    {
        private int _Width;
        private int _Height;
        private int _TileWidth;
        private int _TileHeight;
        private int _ZoomLevels;

        public int Width
        {
            get { return _Width; }
            set { _Width = value; }
        }

        public int Height
        {
            get { return _Height; }
            set { _Height = value; }
        }

        public int TileWidth
        {
            get { return _TileWidth; }
            set { _TileWidth = value; }
        }

        public int TileHeight
        {
            get { return _TileHeight; }
            set { _TileHeight = value; }
        }

        public int ZoomLevels
        {
            get { return _ZoomLevels; }
            set { _ZoomLevels = value; }
        }
    }

    /// <summary>
    /// Holds one LevelInfo row: the pixel size of the image at one zoom level and how many tiles
    /// cover it across and down.
    /// </summary>
    public class DbZoomLevelInfo
    {
        private int _Zoom;
        private int _Width;
        private int _Height;
        private int _HorizontalTiles;
        private int _VerticalTiles;

        public int Zoom
        {
            get { return _Zoom; }
            set { _Zoom = value; }
        }

        public int Width
        {
            get { return _Width; }
            set { _Width = value; }
        }

        public int Height
        {
            get { return _Height; }
            set { _Height = value; }
        }

        public int HorizontalTiles
        {
            get { return _HorizontalTiles; }
            set { _HorizontalTiles = value; }
        }

        public int VerticalTiles
        {
            get { return _VerticalTiles; }
            set { _VerticalTiles = value; }
        }

    }

    /// <summary>
    /// A single instance keeps one open file at a time; opening another file replaces both the
    /// session and the data object.
    /// </summary>
    public class DeepZoomDb
    {        
        /// <summary>
        /// Runs every query, insert, update and delete; it is created over _Session in OpenFile.
        /// </summary>
        private DbNetData                _Db;
        /// <summary>
        /// Non-null only between a successful OpenFile and CloseFile, and it serves as the "file is
        /// open" flag for the info and level methods.
        /// </summary>
        private DbNetSession             _Session;

        public DbNetData DbNetData
        {
            get { return _Db ; }
        }

        public DbNetSession Session
        {
            get { return _Session; }
        }

        /// <summary>
        /// Returns null when no file is open or no LevelInfo row matches the zoom. Otherwise it
        /// reads the five columns of the matched row through ReaderValue after
        /// ExecuteSingletonQuery has positioned on it.
        /// </summary>
        public DbZoomLevelInfo GetLevelInfo(int zoom)
        {
            if (_Session == null)
                return   null;
            QueryCommandConfig ccfg = new QueryCommandConfig("select * from LevelInfo" );
            ccfg.Params[ "Zoom" ] = zoom ;
            // The data object is reset with Init before each lookup, as in the other info methods.
            _Db.AllowUnqualifiedUpdates = true;
            _Db.Init();
            if (!_Db.ExecuteSingletonQuery(ccfg))
                return null;

            return new DbZoomLevelInfo()
            {
                Zoom  = Convert.ToInt32( _Db.ReaderValue("Zoom")),
                Width  = Convert.ToInt32( _Db.ReaderValue("Width")),
                Height = Convert.ToInt32(_Db.ReaderValue("Height")),
                HorizontalTiles = Convert.ToInt32(_Db.ReaderValue("HorizontalTiles")),
                VerticalTiles = Convert.ToInt32(_Db.ReaderValue("VerticalTiles"))
            };
        }

        /// <summary>
        /// Inserts a LevelInfo row when none exists for the zoom and otherwise updates the existing
        /// row. It returns false only when no file is open or the insert or update throws. The Zoom
        /// property of levelInfo is ignored; the zoom argument is written and matched instead.
        /// </summary>
        public bool SaveLevelInfo(int zoom, DbZoomLevelInfo levelInfo)
        {
            if (_Session == null)
                return   false ;
            _Db.AllowUnqualifiedUpdates = true;
            _Db.Init();
            QueryCommandConfig ccfg = new QueryCommandConfig("select * from LevelInfo");
            ccfg.Params["Zoom"] = zoom;
            if (!_Db.ExecuteSingletonQuery(ccfg))
            {
                CommandConfig cmdCfg = new CommandConfig("LevelInfo");
                cmdCfg.Params["Zoom"] = zoom;
                cmdCfg.Params[ "Width"] = levelInfo.Width;
                cmdCfg.Params[ "Height"] = levelInfo.Height;
                cmdCfg.Params[ "HorizontalTiles"] = levelInfo.HorizontalTiles;
                cmdCfg.Params[ "VerticalTiles"] = levelInfo.VerticalTiles;

                // The insert returns the new row ID. It is converted here but not used, so only an
                // exception reports failure.
                _Db.ReturnAutoIncrementValue = true;
                try
                {
                    int id = Convert.ToInt32( _Db.ExecuteInsert(cmdCfg));
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                // On update the row found above is matched through the zoom argument, as on insert.
                UpdateCommandConfig updateCfg = new UpdateCommandConfig( "LevelInfo");
                updateCfg.FilterParams["Zoom"] = zoom;
                updateCfg.Params["Width"] = levelInfo.Width;
                updateCfg.Params["Height"] = levelInfo.Height;
                updateCfg.Params["HorizontalTiles"] = levelInfo.HorizontalTiles;
                updateCfg.Params["VerticalTiles"] = levelInfo.VerticalTiles;

                try
                {
                    _Db.ExecuteUpdate(updateCfg);
                }
                catch
                {
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Reads the single ImageInfo row. ID 1 is the row seeded by OpenFile when it creates the
        /// file, so a file without that row yields null.
        /// </summary>
        public DbInfo GetInfo()
        {
            if (_Session == null)
                return null;
            QueryCommandConfig ccfg = new QueryCommandConfig("select * from ImageInfo");
            ccfg.Params["ID"] = 1;
            _Db.AllowUnqualifiedUpdates = true;
            _Db.Init();
            if (!_Db.ExecuteSingletonQuery(ccfg))
                return null;

            return new DbInfo()
            {
                Width = Convert.ToInt32(_Db.ReaderValue("Width")),
                Height = Convert.ToInt32(_Db.ReaderValue("Height")),
                TileWidth = Convert.ToInt32(_Db.ReaderValue("TileWidth")),
                TileHeight = Convert.ToInt32(_Db.ReaderValue("TileHeight")),
                ZoomLevels = Convert.ToInt32(_Db.ReaderValue("ZoomLevels"))
            };     
        }

        /// <summary>
        /// Only updates and never inserts. If the ImageInfo row with ID 1 is missing, it returns
        /// false and writes nothing.
        /// </summary>
        public bool SaveInfo(DbInfo info)
        {
            if (_Session == null)
                return false;
            _Db.AllowUnqualifiedUpdates = true;
            _Db.Init();
            QueryCommandConfig ccfg = new QueryCommandConfig("select * from ImageInfo");
            ccfg.Params["ID"] = 1;
            if (!_Db.ExecuteSingletonQuery(ccfg))
            {
                return false;
                
            }
            else
            {
                UpdateCommandConfig updateCfg = new UpdateCommandConfig( "ImageInfo");
                updateCfg.FilterParams["ID"] = 1;
                updateCfg.Params["Width"] = info.Width;
                updateCfg.Params["Height"] = info.Height;
                updateCfg.Params["TileWidth"] = info.TileWidth;
                updateCfg.Params["TileHeight"] = info.TileHeight;
                updateCfg.Params["ZoomLevels"] = info.ZoomLevels ;

                try
                {
                    _Db.ExecuteUpdate(updateCfg);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Opens an existing file only; a missing file returns false instead of being created.
        /// </summary>
        public bool OpenFile(string fileName)
        {
            return OpenFile(fileName, false);
        }

        /// <summary>
        /// True only while a session exists and its connection reports Open. This is stricter than
        /// the null check the other methods use.
        /// </summary>
        public bool IsOpened()
        {
            return _Session != null && _Session.Connection.State == System.Data.ConnectionState.Open ;
        }

        /// <summary>
        /// When the file is missing and autoCreate is true, creates the SQLite file, opens it, and
        /// builds the three tables, their indexes and the ImageInfo seed row. An existing file is
        /// only opened and no schema check is made. It returns false only for a missing file
        /// without autoCreate or a failed seed insert.
        /// </summary>
        public bool OpenFile(string fileName, bool autoCreate)
        {
            CommandConfig cmd ;
            // Version=3 selects the SQLite 3 file format in the System.Data.SQLite connection
            // string.
            string connString = String.Format("Data Source={0};Version=3;", fileName);
            if (!File.Exists(fileName))
            {
                if (!autoCreate)
                    return false ;
                // need re-create database;
                SQLiteConnection.CreateFile(fileName);
                _Session = new DbNetSession(connString, DataProvider.SQLite, DatabaseType.SQLite);
                try
                {
                    _Session.Connection.Open();
                }
                catch (Exception ex)
                {
                    // Connection errors go to the session's HandleError and execution continues,
                    // so the outcome depends on what HandleError does.
                    _Session.HandleError(ex);
                }
                _Db = new DbNetData(_Session);

                // Build tables and indexes
                _Db.AllowUnqualifiedUpdates = true;
                _Db.Init();
                string sqlCmd = @"
CREATE TABLE ImageInfo (
    ID INTEGER PRIMARY KEY,
    Width INTEGER,
    Height INTEGER,
    TileWidth INTEGER,
    TileHeight INTEGER,
    ZoomLevels INTEGER
)    
";
                cmd = new CommandConfig(sqlCmd);
                _Db.ExecuteNonQuery(cmd);

                // Seeds the one ImageInfo row. In an empty SQLite table, the first row of an
                // INTEGER PRIMARY KEY column gets key 1, which is the ID that GetInfo and SaveInfo
                // look up.
                CommandConfig cmdCfg = new CommandConfig("ImageInfo");
                cmdCfg.Params[ "Width"] = 0;
                cmdCfg.Params[ "Height"] = 0;
                cmdCfg.Params[ "TileWidth"] = 256;
                cmdCfg.Params[ "TileHeight"] = 256;
                cmdCfg.Params[ "ZoomLevels"] = 0;
                _Db.ReturnAutoIncrementValue = true;
                try
                {
                    int id = Convert.ToInt32( _Db.ExecuteInsert(cmdCfg));
                }
                catch
                {
                    return false;
                }

                sqlCmd = @"
CREATE TABLE LevelInfo (
    ID INTEGER PRIMARY KEY,
    Zoom INTEGER,
    Width INTEGER,
    Height INTEGER,
    HorizontalTiles INTEGER,
    VerticalTiles INTEGER
)    
";
                cmd = new CommandConfig(sqlCmd);
                _Db.ExecuteNonQuery(cmd);
                // Level lookups filter on Zoom, so Zoom is indexed; the index does not enforce
                // uniqueness.
                sqlCmd = @"CREATE INDEX LevelInfo_Zoom ON LevelInfo(Zoom)";
                cmd = new CommandConfig(sqlCmd);
                _Db.ExecuteNonQuery(cmd);

                // Each tile is found by its Zoom, X and Y values. Tile holds PNG bytes and may be
                // NULL.
                sqlCmd = @"
CREATE TABLE Tiles (
    ID INTEGER PRIMARY KEY,
    Zoom INTEGER,
    X INTEGER,
    Y INTEGER,
    Tile BLOB NULL
)    
";
                cmd = new CommandConfig(sqlCmd);
                _Db.ExecuteNonQuery(cmd);

                // X, Y and Zoom are indexed separately rather than as one composite index.
                sqlCmd = @"CREATE INDEX Tiles_X ON Tiles(X)";
                cmd = new CommandConfig(sqlCmd);
                _Db.ExecuteNonQuery(cmd);

                sqlCmd = @"CREATE INDEX Tiles_Y ON Tiles(Y)";
                cmd = new CommandConfig(sqlCmd);
                _Db.ExecuteNonQuery(cmd);

                sqlCmd = @"CREATE INDEX Tiles_Zoom ON Tiles (Zoom)";
                cmd = new CommandConfig(sqlCmd);
                _Db.ExecuteNonQuery(cmd);
            }
            else
            {
                _Session = new DbNetSession(connString, DataProvider.SQLite, DatabaseType.SQLite);
                try
                {
                    _Session.Connection.Open();
                }
                catch (Exception ex)
                {
                    _Session.HandleError(ex);
                }
                _Db = new DbNetData(_Session);
                _Db.AllowUnqualifiedUpdates = true;
                _Db.Init();
            }
            // Set after either branch, so an error does not close the shared connection between
            // calls.
            _Session.CloseConnectionOnError = false ;
            return true;
        }

        /// <summary>
        /// Does nothing if no file is open. It disposes the data object before the connection it
        /// uses, then clears _Session, so the info methods return null or false and IsOpened
        /// returns false.
        /// </summary>
        public void CloseFile()
        {
            if (_Session == null)
                return;
            _Db.Dispose();
            _Session.Connection.Dispose();
            _Session = null;
        }

        /// <summary>
        /// Inserts a tile when none exists for x, y and zoom, or overwrites the existing one, and
        /// returns its row ID. A failed insert returns -1. On the update path, the existing ID is
        /// returned whether or not the update succeeds, because its exception is caught and
        /// ignored. There is no open-file check here.
        /// </summary>
        public int SaveTile(int x, int y, int zoom, Image image)
        {
            int      nID = -1;
            QueryCommandConfig ccfg = new QueryCommandConfig("select * from Tiles");
            ccfg.Params["X"] = x;
            ccfg.Params["Y"] = y;
            ccfg.Params["Zoom"] = zoom;
            if (!_Db.ExecuteSingletonQuery(ccfg))
            {
                CommandConfig cmdCfg = new CommandConfig("Tiles");
                cmdCfg.Params[ "X"] = x;
                cmdCfg.Params[ "Y"] = y;
                cmdCfg.Params[ "Zoom"] = zoom;

                using (MemoryStream   ms = new MemoryStream())
                {
                    // The tile is stored as PNG; no image stores an empty blob.
                    if (image != null) image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    // With a null image the stream stays empty, so ms.ToArray() stores a
                    // zero-length blob rather than NULL.
                    cmdCfg.Params["Tile"] = ms.ToArray();
                    _Db.ReturnAutoIncrementValue = true;
                    try
                    {
                        nID =  Convert.ToInt32(_Db.ExecuteInsert(cmdCfg));
                    }
                    catch
                    {
                        nID = -1;
                    }
                }
            }
            else
            {
                nID = Convert.ToInt32(_Db.ReaderValue("ID"));
                // Closes the reader left open by the lookup, once the ID has been read, before the
                // update runs on the same data object.
                _Db.Close();
                UpdateCommandConfig updateCfg = new UpdateCommandConfig("Tiles");
                // The update matches by the ID just read, and it rewrites X, Y and Zoom with the
                // same values.
                updateCfg.FilterParams["ID"] = nID;
                updateCfg.Params[ "X"] = x;
                updateCfg.Params[ "Y"] = y;
                updateCfg.Params[ "Zoom"] = zoom;
                using (MemoryStream  ms = new MemoryStream())
                {
                    if (image != null) image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    updateCfg.Params["Tile"] = ms.ToArray();
                    try
                    {
                        _Db.ExecuteUpdate(updateCfg);
                    }
                    catch
                    {
                    }
                }
            }
            return nID;
        }

        /// <summary>
        /// Returns false when no tile exists for x, y and zoom or when the delete throws, and true
        /// otherwise.
        /// </summary>
        public bool DeleteTile(int x, int y, int zoom)
        {
            QueryCommandConfig ccfg = new QueryCommandConfig("select * from Tiles");
            ccfg.Params["X"] = x;
            ccfg.Params["Y"] = y;
            ccfg.Params["Zoom"] = zoom;
            
            if (!_Db.ExecuteSingletonQuery(ccfg))
                return false;

            int nID = Convert.ToInt32(_Db.ReaderValue("ID"));
            CommandConfig cmdCfg = new CommandConfig("Tiles");
            // Deletes by the row ID found for the coordinates, which removes one matching row.
            cmdCfg.Params["ID"] = nID;
            try
            {
                _Db.ExecuteDelete(cmdCfg);
            }
            catch
            {
                return false;
            }
            return true;
        }

    }
}
