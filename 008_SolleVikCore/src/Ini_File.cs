#region File Comments
// CLASSES:		IniFile
// DESCRIPTION:	IniFile is a class for handling '.ini' files (without NT API)
#endregion

using System;
using System.IO;
using System.Globalization;

namespace SolleVik.Core
{
	#region IniFileSection

	/// <summary>
	/// Summary description for IniFileSection.
	/// </summary>
	public class IniFileSection
	{
	#region Public Members

		private string _sectionName;
		public string SectionName	{get {return _sectionName;} }
		/// <summary>
		/// Items and Values return the same list, so a change through either is seen through the
		/// other.
		/// </summary>
		public StringList Items { get {return _values;} }
		public StringList Values { get {return _values;} }

	#endregion

	#region Private Members
		/// <summary>
		/// Stores the raw lines of the section in file order: "key=value" entries plus any other
		/// lines read from the file.
		/// </summary>
		private StringList _values = new StringList();
	#endregion

	#region Public Methods

		public IniFileSection(string sectionName)
		{
			_sectionName = sectionName;
		}

		public void Add(string value)
		{
			_values.Add(value);
		}
		
		public void WriteString(string key, string value)
		{
			// A negative index means the key is absent, and a new "key=value" line goes at the
			// end; otherwise the existing entry is changed in place.
			int i = _values.IndexOfName(key);
			if (i < 0)
				_values.Add(key + "=" + value);
			else
				_values.SetValue(key, value);
		}

		public string ReadString(string key, string defValue)
		{
			int i = _values.IndexOfName(key);
			// defValue is returned only when the key is absent; a key that is present but has an
			// empty value does not fall back.
			return (i < 0 ? defValue : _values.GetValue(key));
		}

	#endregion
	}
	#endregion

	#region IniFile

	/// <summary>
	/// Summary description for IniFile.
	/// </summary>
	public class IniFile
	{			
		#region Private Members
		string	_fileName;
		/// <summary>
		/// Maps each section name to its IniFileSection object, which is passed as the third
		/// argument of Add.
		/// </summary>
		StringList _sections = new StringList (true);
		CultureInfo	_cultureInfo;
		#endregion

		#region Public Methods

		public IniFile (string fileName)
		{	
			_fileName = fileName;
			// A missing file is not an error; it leaves the section list empty, and nothing is
			// written until UpdateFile.
			if (File.Exists(_fileName))
			{
				FileStream stream = new FileStream(_fileName, FileMode.Open, FileAccess.Read);
				LoadFromStream(stream);
				stream.Close();
			} 
			// An empty name gives a new invariant culture; then "." is made the decimal separator
			// and the group separator is dropped, so the numbers written below use no
			// culture-specific symbols.
			_cultureInfo = new CultureInfo(string.Empty);
			// make changes to the general culture info to assure
			// double values and thousand separators have the same
			// format as read from string-resources
			NumberFormatInfo nfi = _cultureInfo.NumberFormat;
			nfi.NumberDecimalSeparator = ".";
			nfi.NumberGroupSeparator = string.Empty;
		}

		/// <summary>
		/// Appends to the sections already loaded and never clears them; the stream is left open
		/// for the caller to close.
		/// </summary>
		public void LoadFromStream(Stream stream)
		{
			StreamReader reader= new StreamReader(stream);
			string line;
			IniFileSection currSection = null;

			while ((line = reader.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.StartsWith("["))
				{
					// Takes the text between the first and last character, so "[Main]" gives
					// "Main"; a line that is only "[" throws.
					string sectionName = line.Substring(1, line.Length-2);						
					currSection = new IniFileSection(sectionName);
					_sections.Add(sectionName, string.Empty, currSection);
				}
				else if (currSection != null)
						currSection.Add(line);
			}
		}
		
		public void SaveToStream(Stream stream)
		{
			// Flushed but not closed, so the stream stays with the caller.
			StreamWriter writer = new StreamWriter(stream);
			for (int i=0;i<_sections.Count;i++)
			{
				IniFileSection section = (IniFileSection)_sections.GetObject(i);
				writer.WriteLine(string.Format("[{0}]", section.SectionName));

				StringList list = section.Items;
				for (int j=0;j<list.Count;j++)
					writer.WriteLine(list[j]);
			}
			writer.Flush();
		}

		public void UpdateFile()
		{
			// FileMode.Create truncates an existing file, so the file ends up holding exactly what
			// is in memory.
			FileStream stream= new FileStream(_fileName, FileMode.Create);
			SaveToStream(stream);
			stream.Close();
		}

		public void EraseSection(string section)
		{
			int ind = _sections.IndexOfName(section);
			if (ind >= 0)
				_sections.RemoveAt(ind);
		}

		public void ReadSectionValues(string section, StringList list)
		{
			int ind = _sections.IndexOfName(section);
			// When the section is missing, list is left unchanged.
			if (ind < 0) return;
			IniFileSection iniSect = (IniFileSection)_sections.GetObject(ind);
			list.CopyFrom(iniSect.Items);
		}

		public string ReadString(string section, string key, string defValue)
		{
			// When the section is missing, the section is created in memory with key=defValue; a
			// key missing from an existing section is not added.
			IniFileSection sect = (IniFileSection)_sections.GetObject(section);
			if (sect == null) 
			{
				sect = new IniFileSection(section);
				sect.WriteString(key, defValue);
				_sections.Add(section, string.Empty, sect);
				return defValue;
			}
			else
			return sect.ReadString(key, defValue);
		}

		public bool KeyExists(string section, string key)
		{
			// Unlike ReadString, this has no side effects on the sections.
			IniFileSection sect = (IniFileSection)_sections.GetObject(section);
			if (sect == null)
			{
				return false;
			}
			else
				return sect.Values.IndexOfName(key) >= 0;
		}

		public void WriteString(string section, string key, string value)
		{	
			IniFileSection sect = (IniFileSection)_sections.GetObject(section);
			if (sect == null)
			{
				sect = new IniFileSection(section);
				_sections.Add(section, string.Empty, sect);
			}

			sect.WriteString(key, value);
		}
		
		public void WriteInt(string section, string key, int value)
		{
			// With the group separator emptied, "N0" writes 12345 as "12345".
			WriteString(section, key, value.ToString("N0", _cultureInfo.NumberFormat));
		}
		
		public int ReadInt(string section, string key, int defValue)
		{
			// AllowDecimalPoint and AllowThousands let text such as "12.0" read as 12.
			return int.Parse(ReadString(section, key, defValue.ToString()),
				NumberStyles.AllowLeadingWhite|NumberStyles.AllowTrailingWhite|
				NumberStyles.AllowLeadingSign|NumberStyles.AllowTrailingSign|
				NumberStyles.AllowDecimalPoint|NumberStyles.AllowThousands|
				NumberStyles.AllowExponent, _cultureInfo.NumberFormat);
		}
		
		public double ReadFloat(string section, string key, double defValue)
		{	
			// The default is formatted with the same number format it is parsed with, so a missing
			// key returns defValue exactly.
			return double.Parse(ReadString(section, key, defValue.ToString(_cultureInfo.NumberFormat)),
				NumberStyles.AllowLeadingWhite|NumberStyles.AllowTrailingWhite|
				NumberStyles.AllowLeadingSign|NumberStyles.AllowTrailingSign|
				NumberStyles.AllowDecimalPoint|NumberStyles.AllowThousands|
				NumberStyles.AllowExponent, _cultureInfo.NumberFormat);
		}

		public void WriteFloat(string section, string key, double value)
		{
			// The "R" format keeps full precision, so 3.14159 is stored as "3.14159".
			WriteString(section, key, value.ToString("R", _cultureInfo.NumberFormat));
		}
		
		public bool ReadBoolean(string section, string key, bool defValue)
		{	
			// Any nonzero integer reads as true; text that is not an integer, such as "true",
			// makes int.Parse throw.
			return (int.Parse(ReadString(section, key, (defValue ? "1" : "0"))) != 0);
		}

		public void WriteBoolean(string section, string key, bool value)
		{
			WriteString(section, key, (value ? "1" : "0"));
		}
		
		#endregion
	}

	#endregion
}
