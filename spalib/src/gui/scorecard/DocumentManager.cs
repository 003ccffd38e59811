/*
 * Keeps one shared registry of open scorecard documents, reached through the static Instance. It
 * fans batch actions such as saving, scoring, exporting to Excel or PowerPoint and settings
 * updates out to each member in list order. Add and Find treat internal names as unique regardless
 * of case, while a separate table of names handed out lets GetUniqueName pick a fresh one. Remove
 * and RemoveAll deactivate documents before dropping them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace spalib.gui.scorecard
{
    class DocumentManager
    {
        /// <summary>
        /// The protected constructor keeps other code, subclasses aside, from creating further
        /// instances.
        /// </summary>
        private static readonly DocumentManager instance = new DocumentManager();
        private List<IDocument> documentCollection;

        /// <summary>
        /// This dictionary keeps track of what internal names are being taken
        /// This is used to make sure a dynamic request for internal name is
        /// not taken -- though it does not including the built in document
        /// types.
        /// </summary>
        private Dictionary<String, bool> usedIDs = new Dictionary<string, bool>();

        #region constructors

        protected DocumentManager()
        {
            documentCollection = new List<IDocument>();
        }

        #endregion

        #region public properties

		public static DocumentManager Instance
		{
			get
			{
				return instance;
			}
		}

        public List<IDocument> DocumentCollection
        {
            get { return documentCollection; }
            set { documentCollection = value; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Throws ArgumentException when Find already matches the name ignoring case, so Chart and
        /// CHART cannot both be registered. Otherwise the document is added and its exact name is
        /// recorded as used.
        /// </summary>
        public void Add(IDocument document)
        {
            if (this.Find(document.InternalName) == null)
            {
                documentCollection.Add(document);
                usedIDs[document.InternalName] = true;
            }
            else
            {
                throw new ArgumentException("Cannot add more than one document with the same internal name to the document collection", "document");
            }
        }

        /// <summary>
        /// The document must already be in the list. It is deactivated first, and its name stays in
        /// the used-name table marked false, so GetUniqueName still avoids it.
        /// </summary>
        public void Remove(IDocument document)
        {
            if (documentCollection.Contains(document))
            {
                document.DeactivateDocument();
                documentCollection.Remove(document);
                usedIDs[document.InternalName] = false;
            }
            else
            {
                throw new ArgumentException("Attempted to remove a document that was not part of the document collection.", "document");
            }
        }

        /// <summary>
        /// Deactivates every document, then empties both the list and the used-name table, which
        /// makes all names available again.
        /// </summary>
        public void RemoveAll()
        {
            foreach (IDocument theDocument in documentCollection)
            {
                theDocument.DeactivateDocument();
            }
            documentCollection.Clear();
            usedIDs.Clear();
        }

        /// <summary>
        /// Linear scan comparing lowercased names and returning the first match; a null name, or no
        /// match, gives null.
        /// </summary>
        public IDocument Find(string internalName)
        {
            IDocument theDocument = null;

            if (internalName != null)
            {
                foreach (IDocument curDocument in documentCollection)
                {
                    if (curDocument.InternalName.ToLower() == internalName.ToLower())
                    {
                        theDocument = curDocument;
                        break;
                    }
                }
            }
            return theDocument;
        }
        
        /// <summary>
        /// Matches by reference only, so a different object with the same internal name is not
        /// counted.
        /// </summary>
        public bool IsInList(IDocument doc)
        {
            foreach (IDocument curDocument in documentCollection)
            {
                if (curDocument == doc)
                {
                    return true;
                }
            }

            return false;
        }

        public void SaveAll()
        {
            foreach (IDocument curDocument in documentCollection)
            {
                // Documents that report they cannot save are skipped silently; the scoring and
                // export loops below follow the same pattern.
                if (curDocument.CanSave())
                {
                    curDocument.Save();
                }
            }
        }

        public void ScoreAll()
        {
            foreach (IDocument curDocument in documentCollection)
            {
                if (curDocument.CanScore())
                {
                    curDocument.Score();
                }
            }
        }

        public void ExportAllToExcel(StreamWriter writer)
        {
            foreach (IDocument curDocument in documentCollection)
            {
                if (curDocument.CanExportExcel())
                {
                    curDocument.ExportExcel(writer);
                }
            }
        }

        public void ExportAllToPowerPoint(PowerPoint.Presentation objPres, string fileName)
        {
            foreach (IDocument curDocument in documentCollection)
            {
                if (curDocument.CanExportPowerPoint())
                {
                    curDocument.ExportPowerPoint(objPres, fileName);
                }
            }
        }
        public void UpdateAllDocuments()
        {
            foreach (IDocument curDocument in documentCollection)
            {
                curDocument.UpdateSettings();
            }
        }

        /// <summary>
        /// Appends $ and a counter until the name is absent from the used-name table: with Chart
        /// and Chart$1 taken, Chart yields Chart$2. The name is not reserved until Add records it.
        /// </summary>
        public String GetUniqueName(String internalName)
        {
            String name = internalName;
            int appendage = 1;
 
            while (this.usedIDs.ContainsKey(name))
            {
                name = internalName + "$" + appendage;
                appendage++;
            }

            return name;
        }

        public int GetOpenDocumentCount()
        {
            return documentCollection.Count;
        }

        #endregion
    }
}
