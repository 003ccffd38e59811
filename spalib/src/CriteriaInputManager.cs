/*
 * Keeps named lists of criteria inputs in memory and stores them together as one XML file under
 * the user's application data folder. Get and Set load the file on first use if nothing is loaded,
 * and Set then rewrites the whole file. A later LoadCriteriaSettings call replaces the in-memory
 * list, so unsaved changes made through the property are lost.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using VeltaRen;

namespace spalib
{
	class CriteriaInputManager
	{
		public CriteriaInputManager()
		{
		}

		private List<CriteriaInputItem> criteriaInputList;
		public List<CriteriaInputItem> CriteriaInputList
		{
			set
			{
				this.criteriaInputList = value;
			}

			// Reading this first stores an empty list in the field, after which
			// GetCriteriaSettings and SetCriteriaSettings no longer load the file.
			get
			{
				if (criteriaInputList == null)
				{
					criteriaInputList = new List<CriteriaInputItem>();
				}
				return criteriaInputList;
			}
		}

		/// <summary>
		/// A missing file gives an empty list; other errors, such as a missing folder or malformed
		/// XML, propagate after the reader is closed.
		/// </summary>
		public List<CriteriaInputItem> LoadCriteriaSettings()
		{
			TextReader reader = null;
			try
			{
				string settingsFile = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
					Globals.ApplicationTitle + @"\" + Globals.CriteriaInputFile);

				reader = new StreamReader(settingsFile);
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<CriteriaInputItem>));
				criteriaInputList = (List<CriteriaInputItem>)xmlSerializer.Deserialize(reader);
			}
			catch (FileNotFoundException)
			{
				criteriaInputList = new List<CriteriaInputItem>();
			}
			finally
			{
				if (reader != null) reader.Close();
			}
			return criteriaInputList;
		}

		/// <summary>
		/// Names compare case-sensitively. If several items share the name the last one wins, and
		/// no match returns null.
		/// </summary>
		public List<CriteriaInput> GetCriteriaSettings(string criteriaName)
		{
			List<CriteriaInput> criteriaInput = null;
			if (criteriaInputList == null)
			{
				LoadCriteriaSettings();
			}
			foreach (CriteriaInputItem item in criteriaInputList)
			{
				if (item.CriteriaName == criteriaName)
				{
					criteriaInput = item.Input;
				}
			}
			return criteriaInput;
		}

		/// <summary>
		/// Every item with this name gets the new input, and the whole list is then written back
		/// over the file.
		/// </summary>
		public void SetCriteriaSettings(string criteriaName, List<CriteriaInput> criteriaInput)
		{
			bool found = false;
			if (criteriaInputList == null)
			{
				LoadCriteriaSettings();
			}
			foreach (CriteriaInputItem item in criteriaInputList)
			{
				if (item.CriteriaName == criteriaName)
				{
					found = true;
					item.Input = criteriaInput;
				}
			}
			if (!found)
			{
				CriteriaInputItem item = new CriteriaInputItem();
				item.Input = criteriaInput;
				item.CriteriaName = criteriaName;
				criteriaInputList.Add(item);
			}
			SaveCriteriaSettings();
		}

		public void SaveCriteriaSettings()
		{
			TextWriter writer = null;
			try
			{
				string settingsFile = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
					Globals.ApplicationTitle + @"\" + Globals.CriteriaInputFile);
				writer = new StreamWriter(settingsFile);
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<CriteriaInputItem>));
				xmlSerializer.Serialize(writer, criteriaInputList);
			}
			finally
			{
				if (writer != null) writer.Close();
			}
		}
	}
}
