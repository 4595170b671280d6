using System;
using System.IO;
using System.Windows.Forms;

namespace ElroRel
{
	/// <summary>
	/// Line-based INI reader. Whitespace outside quotes is stripped, ';' starts a comment, and each
	/// tag reaches the subclass as "Section:Tag".
	/// </summary>
	public abstract class IniReader
	{		
		protected String	filename;
		protected int		lineNr;
		
		protected string	line = "";
		protected bool		AskForConfirmation = true;

		public abstract void StartSection(String section);
		public abstract void AddTag(String tagName, String tagValue);
		public abstract String CheckError();
		public abstract void AddKlaModIntTag(String tagName, String tagValue, String group);
		
		/** @brief Check if string is input in quotes or not
        *	@param value (In): Input value
        *	@return string
        */
		private String StripTagValue(String value)
		{		
			int start;
			// Extract the Value withour ""
			start = value.IndexOf('"');
			if (start >= 0)
			{
				// There was a "
				int end = value.IndexOf('"', start+1);
				if (end >= 0)
				{
					value = value.Substring(start+1, end-start-1);
					return value;
				}
				else
				{
					ErrorHandler.ShowSystemError("Tk:ElroRel:ERR_MISS_BSL", lineNr.ToString());
					return null;
				}
			}
			return value;
		}

        /** @brief Remove white spaces
         *	@param line (In): input string
         *	@return string
         */
        private String RemoveWhiteSpaces(string line)
		{
			string newLine = "";
			bool inQuotes = false;

			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				// Invert mode
				if (c == '\"')
				{
					inQuotes = !inQuotes;
					newLine += c.ToString();
				}
				else
				{
					if (inQuotes)
					{
						newLine += c.ToString();
					}
					else
					{
						// allow remove all tabs
						if (c == '\t')
						{
							continue; // ignore them
						}
						else if (c == ';')
						{
							// break after comment start
							break;
						}						
						else
						{
							newLine += c.ToString();
						}
					}
				}

			}
			// An odd number of quotes is reported, but the line is still returned and processed.
			if (inQuotes)
			{
				ErrorHandler.ShowSystemError("Tk:ElroRel:ERR_QUOTE", filename, lineNr);
			}
			return newLine;
		}

        /** @brief Read .dat file
        *	@param filename (In): File to read from
        *	@return void
        */
        virtual public void ReadFile(String filename)
		{
			this.filename = filename;
			DialogResult dialogResult;
			AskForConfirmation = true;

			String			currentSection = "";
			StreamReader	stream = null;
			
			try
			{			
				stream = new StreamReader(filename);
				lineNr = 0;
				// Each section tag is passed through AddTag. CheckError drives the confirmation
				// dialog.
				while ((line = stream.ReadLine()) != null)
				{
					lineNr++;
					line = RemoveWhiteSpaces(line);
					// process Line
					if (line.Length == 0)
					{
						// skip empty lines
						continue;
					}
					// Start of Section
					else if (line[0] == '[')
					{
						int close = line.IndexOf(']');
						if (close < 0)
						{
							stream.Close();
							return;
						}							
						// StartSection runs before currentSection is updated, so the subclass can
						// save the previous item first.
						StartSection(line.Substring(1, close-1));
						currentSection = line.Substring(1, close-1);	// remember current section
					}
					else // Tag = Value pair
					{					
						// Find the equals sign
						int equals = line.IndexOf('=');
						if (equals < 0)
						{
							// Skip comment
							if ((line.Length == 0) || (line[0] == ';') || (line.StartsWith("//"))) 
							{
								continue;
							}
							stream.Close();
							return;
						}
										
						String tagName = line.Substring(0, equals);
						String tagValue = line.Substring(equals+1);
						// If the quotes are unbalanced, tagValue is null and the Trim below
						// throws. The catch then reports the error and ends the read.
						tagValue = StripTagValue(tagValue); // extract text in quotes					

						// add section to tag name so we can use it for main structure
						tagName = currentSection + ":" + (tagName.Trim());
						AddTag(tagName, tagValue.Trim());
						String errorString = CheckError();
						if ((errorString != "") && AskForConfirmation)
						{		
							CustomMessageBox customMessageBox = new CustomMessageBox(Txt.GetToken("Tk:TITLE_WARN"), Txt.GetText("Tk:ElroRel:LINE") + " " + LineNr.ToString() + " → " + currentSection + ":" + line + "\n\n" + currentSection + ":" + CheckError()+ " " + Txt.GetToken("Tk:RangeError"),Txt.GetToken("Tk:BUTTON_YES"),Txt.GetToken("Tk:BUTTON_NO"),Txt.GetToken("Tk:BUTTON_SKIP_ALL"));
							customMessageBox.StartPosition = FormStartPosition.CenterParent;
							customMessageBox.ShowDialog();
							dialogResult = customMessageBox.ReadResult();
							// No stops reading. Any result other than Yes or None (such as skip
							// all) stops asking for the rest of the file.
							if (dialogResult == DialogResult.No)
							{ break; }
							else if (dialogResult != DialogResult.Yes && dialogResult != DialogResult.None)
							{
								AskForConfirmation = false;
							}
						}
					}
				}
				if (stream != null)
				{
					stream.Close();
				}
			}
			catch(Exception e)
			{
				if (stream != null)
				{
					stream.Close();
				}
				// Open or read errors, and exceptions thrown by the subclass, end the read and are
				// shown with the last line number.
				ErrorHandler.ShowErrorPlain(e.Message, filename, lineNr);			
			}
		}

        /** @brief Read .dat file without reading the calibration part
        *	@param filename (In): File to read from
        *	@return void
        */
        virtual public void ReadFileWOCalib(String filename)
		{
			this.filename = filename;	
			
			String			currentSection = "";
			StreamReader	stream = null;
			AskForConfirmation = true;

			try
			{			
				stream = new StreamReader(filename);
				lineNr = 0;
				while ((line = stream.ReadLine()) != null)
				{
					lineNr++;					
					line = RemoveWhiteSpaces(line);
					// process Line
					if (line.Length == 0)
					{
						// skip empty lines
						continue;
					}
					// Start of Section
					else if (line[0] == '[')
					{
						int close = line.IndexOf(']');
						if (close < 0)
						{
							stream.Close();
							return;
						}							
						StartSection(line.Substring(1, close-1));
						currentSection = line.Substring(1, close-1);	// remember current section

						// exit at KALIB section
						if (currentSection.StartsWith("KALIB") || currentSection.StartsWith("CALIB"))
						{
							stream.Close();
							return;
						}
					}
					else // Tag = Value pair
					{					
						// Find the equals sign
						int equals = line.IndexOf('=');
						if (equals < 0)
						{
							// Skip comment
							if ((line.Length == 0) || (line[0] == ';') || (line.StartsWith("//"))) 
							{
								continue;
							}
							stream.Close();
							return;
						}
						
						String tagName = line.Substring(0, equals);
						String tagValue = line.Substring(equals+1);

						tagValue = StripTagValue(tagValue); // extract text in quotes					

						// add section to tag name so we can use it for main structure
						tagName = currentSection + ":" + (tagName.Trim());
						AddTag(tagName, tagValue.Trim());
						String errorString = CheckError();
						if ((errorString != "") && AskForConfirmation)
						{
							CustomMessageBox customMessageBox = new CustomMessageBox(Txt.GetToken("Tk:TITLE_WARN"), currentSection + ":" + CheckError() + " " + Txt.GetToken("Tk:RangeError"), "Yes", "No", "Skip All");
							customMessageBox.StartPosition = FormStartPosition.CenterParent;
							customMessageBox.ShowDialog();
							DialogResult dialogResult = customMessageBox.ReadResult();
							if (dialogResult == DialogResult.No)
							{ break; }
							else if (dialogResult != DialogResult.Yes && dialogResult != DialogResult.None)
							{
								AskForConfirmation = false;
							}
						}
					}
				}
				if (stream != null)
				{
					stream.Close();
				}
			}
			catch(Exception e)
			{
				if (stream != null)
				{
					stream.Close();
				}
				ErrorHandler.ShowErrorPlain(e.Message, filename, lineNr);			
			}
		}

        /** @brief Read .dat file for the KlaModInt .dat files
        *	@param filename (In): File to read from
        *	@return void
        */
        virtual public void ReadKlaModIntFile(String filename)
		{
			this.filename = filename;
			
			String			currentSection = "";
			StreamReader	stream = null;
			
			try
			{			
				stream = new StreamReader(filename);
				lineNr = 0;
				while ((line = stream.ReadLine()) != null)
				{
					lineNr++;					
					line = RemoveWhiteSpaces(line);
					if (line.Length == 0)
					{
						// skip empty lines
						continue;
					}
					else if (line[0] == '[')
					{
						int close = line.IndexOf(']');
						if (close < 0)
						{
							stream.Close();
							return;
						}							
						currentSection = line.Substring(1, close-1);	// remember current section
					}
					else // Tag = Value pair
					{					
						// Find the equals sign
						int equals = line.IndexOf('=');
						if (equals < 0)
						{
							// Skip comment
							if ((line.Length == 0) || (line[0] == ';') || (line.StartsWith("//"))) 
							{
								continue;
							}
							stream.Close();
							return;
						}
										
						String tagName = line.Substring(0, equals);
						String tagValue = line.Substring(equals+1);
						tagValue = StripTagValue(tagValue); // extract text in quotes					

						// add section to tag name so we can use it for main structure
						tagName = currentSection + ":" + (tagName.Trim());
						AddKlaModIntTag(tagName, tagValue.Trim(), currentSection);
					}
				}
				if (stream != null)
				{
					stream.Close();
				}
			}
			catch(Exception e)
			{
				if (stream != null)
				{
					stream.Close();
				}
				ErrorHandler.ShowErrorPlain(e.Message, filename, lineNr);			
			}
		}

		public string FileName
		{
			get { return filename; }
		}

		public int LineNr
		{
			get { return lineNr; }
		}

		public string Line
		{
			get { return line; }
		}
	}
}
