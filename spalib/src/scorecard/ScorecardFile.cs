/*
 * Loads a list of scoring criteria from an XML scorecard file and writes it back. open first tries
 * XmlSerializer's current layout and falls back to a hand-walked element reader for the older
 * attribute-based layout. After a successful load it records the path, read-only state and clean
 * flag. It may merge preset criteria inputs from a per-user file and then save through the
 * parameterless save. That save writes to the path remembered by open, so open must have succeeded
 * on a real file first.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using VeltaRen;

namespace spalib.scorecard
{	
	/// <summary>
	/// A class that handles interactions with Scorecard file
	/// </summary>
	public class ScorecardFile
	{
		private bool isFileOpen = false;
		private bool isReadOnly = false;
		/// <summary>
		/// Set only by a successful open of an existing file; save() without a name writes here, so
		/// before that it stays empty.
		/// </summary>
		private string openScorecardFileName = "";
		/// <summary>
		/// Cleared by open and save; nothing in this class sets it, so callers mark edits
		/// themselves.
		/// </summary>
		public bool isDirty=false;
		
		public ScorecardFile()
		{
			isFileOpen=false;
			isReadOnly=false;
		}

		public bool isOpen()
		{
			return isFileOpen;
		}

		public bool IsReadOnly
		{
			get { return isReadOnly; }
			set { isReadOnly = value; }
		}


		/// <summary>
		/// Opens Scorecard file
		/// </summary>
		/// <param name="criteriaList"></param>
		/// <returns></returns>
		public bool open(ref List<Criteria> criteriaList, string scorecardFileName)
		{
			Criteria newCriteria = null;
			// Remembers where appended items start, so the catch below can trim exactly what this
			// call added.
			int countBefore = criteriaList.Count;

			try
			{
				if (!File.Exists(scorecardFileName)) {
					// A bare or relative name that is missing is retried under the data folder,
					// e.g. "x.xml" becomes DataFolder\x.xml.
					scorecardFileName = Globals.DataFolder + @"\" + scorecardFileName;
				}
				if (!File.Exists(scorecardFileName))
				{
					// if file does not exist, add sample criteria.
					newCriteria = new Criteria();
					newCriteria.Name = "Sample criteria 1";
					newCriteria.Description = "This example criteria is automatically generated because the criteria file was not found on your system. You can either modify this criteria and add new criteria using Criteria Editor. ";

					newCriteria.FilterName = "Incomplete Tasks";
					newCriteria.AllFilterName = "All Tasks";

					criteriaList.Add(newCriteria);
					// The early return skips the open bookkeeping below: isFileOpen stays false
					// and the remembered path is not updated.
					return true;
				}

				openScorecardFileName = scorecardFileName;

				bool hasOldFormat = false;

				try
				{
					using (TextReader reader = new StreamReader(openScorecardFileName))
					{
						XmlSerializer serializer = new XmlSerializer(typeof(List<Criteria>));
						// The new layout replaces the caller's list through ref instead of
						// appending to it, unlike the old-layout branch.
						criteriaList=(List<Criteria>)serializer.Deserialize(reader);
					}		
				}
				catch (InvalidOperationException)
				{
					// XmlSerializer reports a root or shape mismatch as InvalidOperationException,
					// which is taken to mean the old attribute layout.
					hasOldFormat = true;   // old format
				}

				// OLD FORMAT
				if (hasOldFormat) {
					using (XmlTextReader r = new XmlTextReader(scorecardFileName))
					{
						// No resolver is set, so external DTDs or entities in the file are not
						// fetched.
						r.XmlResolver = null;

						while (r.Read()) {
							if (r.NodeType == XmlNodeType.Element) {
								if (r.Name.Equals("Criteria")) {
									// Create new Criteria instance and populate it with data
									// contained in Criteria node
									newCriteria = new Criteria();
									newCriteria.Name = r.GetAttribute("name");
									Globals.Log.WriteLogLine(LogType.Verbose, "Loaded criteria: " + newCriteria.Name);
									newCriteria.Description = r.GetAttribute("description");
									Globals.Log.WriteLogLine(LogType.Verbose, "Criteria Description: " + newCriteria.Description);

									if (r.MoveToAttribute("criteriaId"))
									{
										newCriteria.CriteriaId = r.GetAttribute("criteriaId");
									}
									else
									{
										newCriteria.CriteriaId = System.Guid.NewGuid().ToString();
									}

									if (r.MoveToAttribute("ScoreType"))
									{
										// Only the presence of ScoreType matters; its value is
										// never read. A missing CountOnly gives
										// Convert.ToBoolean(null) == false, so Deviation is
										// chosen.
										bool countOnly = Convert.ToBoolean(r.GetAttribute("CountOnly"));
										if (countOnly) { newCriteria.ScoreType = ScoreType.Count; } else { newCriteria.ScoreType = ScoreType.Deviation;}
									}

									if (r.MoveToAttribute("FilterId"))
									{
										newCriteria.FilterId = r.GetAttribute("FilterId");
									}
									else {
										newCriteria.FilterId = System.Guid.NewGuid().ToString();
									}
								}
								else if (r.Name.Equals("Filter")) {
									// Filter, AllFilter and Grading elements fill whichever
									// Criteria element was opened most recently.
									newCriteria.FilterName = r.GetAttribute("name");
								}
								else if (r.Name.Equals("AllFilter")){
									newCriteria.AllFilterName = r.GetAttribute("name");
								}
								else if (r.Name.Equals("Grading")) {
									// parse grading type
									string rawData;
									rawData = r.GetAttribute("type");
									Globals.Log.WriteLogLine(LogType.Verbose, "Grading type: " + rawData);
									newCriteria.Grading = (GradingType)Enum.Parse(typeof(GradingType), rawData);
									rawData = r.GetAttribute("left");
									Globals.Log.WriteLogLine(LogType.Verbose, "Left value: " + rawData);
									// Missing or non-numeric left/middle values throw, which ends
									// the whole load through the outer catch.
									newCriteria.LeftValue = int.Parse(rawData);
									rawData = r.GetAttribute("middle");
									Globals.Log.WriteLogLine(LogType.Verbose, "Mid value: " + rawData);
									newCriteria.MiddleValue = int.Parse(rawData);


									if (r.MoveToAttribute("scoringSource"))
									{
										rawData = r.GetAttribute("scoringSource");
										Globals.Log.WriteLogLine(LogType.Verbose, "Scoring Source: " + rawData);
										newCriteria.ScoringSource = (ScoringSource)Enum.Parse(typeof(ScoringSource), rawData);
									}

									if (r.MoveToAttribute("end"))
									{
										rawData = r.GetAttribute("end");
										Globals.Log.WriteLogLine(LogType.Verbose, "End Value: " + rawData);
										newCriteria.EndValue =  System.Convert.ToInt32(rawData,10);
									}


									if (r.MoveToAttribute("CriteriaId"))
									{
										// XML names are case-sensitive, so a CriteriaId on the
										// Grading element overrides the criteriaId read from the
										// Criteria element.
										newCriteria.CriteriaId = r.GetAttribute("CriteriaId");
									}
								} 							
							}
							else if (r.NodeType == XmlNodeType.EndElement) {
								if (r.Name.Equals("Criteria")) {
									// A criterion joins the list only at its closing tag, after
									// its child elements have been applied.
									criteriaList.Add(newCriteria);
								}
							}
						}
					}
				}
				//**** END OF OLD FORMAT


			}
			catch (System.Exception e)
			{
				// Load errors are logged and not rethrown. The file is not marked open nor rewritten
				// with presets, and the criteria read before the error leave the list again.
				Globals.Log.WriteLogLine(LogType.Error, e.Message);
				Globals.Log.WriteLogLine(LogType.Error, e.StackTrace);
				Globals.Log.Flush();
				criteriaList.RemoveRange(countBefore, criteriaList.Count - countBefore);
				return false;
			}

			isFileOpen=true;
			isDirty=false;
			isReadOnly = false;

			FileInfo scorecardFileInfo = new FileInfo(scorecardFileName);

			// The file's own read-only flag wins over any earlier IsReadOnly setting, since that
			// value was reset just above.
			if ((scorecardFileInfo.Attributes & FileAttributes.ReadOnly) > 0) {
				isReadOnly = true;
			}

			if (!isReadOnly) { // if not readonly, check input presets
				// Presets are merged and saved only when the file can be written, so read-only
				// scorecards are left untouched on disk.
				if (UpdateCriteriaInputSettings(criteriaList)) { // if loaded presets from input file, then save changes
					save(criteriaList);
				}
			}

			return true;
		}

		
		/// <summary>
		/// Check whether there are predefined criteria inputs. If so, update input criteria
		/// </summary>
		/// <param name="criteriaList"></param>
		private bool UpdateCriteriaInputSettings(List<Criteria> criteriaList)
		{
			// The preset file lives under the user's roaming application-data folder, in a
			// subfolder named after the application title.
			string fileLocation = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), Globals.ApplicationTitle + @"\" + Globals.CriteriaInputFile);

			bool result = false;

			if (File.Exists(fileLocation))
			{
				using (StreamReader reader = new StreamReader(fileLocation))
				{
					XmlSerializer serializer = new XmlSerializer(typeof(List<CriteriaInputItem>));
					List<CriteriaInputItem> criteriaInputs = (List<CriteriaInputItem>)serializer.Deserialize(reader);
					foreach (Criteria item in criteriaList)
					{
						foreach (CriteriaInputItem input in criteriaInputs) {
							// Matching is by exact, case-sensitive criteria name.
							if (input.CriteriaName == item.Name)
							{
								// Existing inputs are never overwritten. After one match fills
								// them, a later entry with the same name takes over only if the
								// earlier one left them null or empty.
								if (item.CriteriaInputs == null || item.CriteriaInputs.Count == 0)
								{
									result = true;
									item.CriteriaInputs = input.Input;
								}
							}
						}
					}
				}
			}

			return result; // true - at least one item criteria inputs updated, false if not updated
		}

		public int save(List<Criteria> criteriaList, string fileName)
		{
            // StreamWriter replaces any existing file, and serializer errors propagate to the
            // caller, so isDirty stays set on failure.
            using (TextWriter writer = new StreamWriter(fileName))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<Criteria>));
                serializer.Serialize(writer, criteriaList);
            }

			isDirty = false;
			// Success always returns 0. Failures surface only as exceptions.
			return 0;

		}

		public int save(List<Criteria> criteriaList)
		{
            return save(criteriaList, openScorecardFileName);
        }
	}
}
