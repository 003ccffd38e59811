using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using MSProject = Microsoft.Office.Interop.MSProject;

namespace FieldCommon
{
    /// <summary>
    /// The kind of value a mapped field holds; it decides which output of
    /// CriteriaUtils.GetProjectFieldValue receives the value.
    /// </summary>
    public enum FieldMapType
    {
        StringFieldMap,
        BooleanFieldMap,
        DateTimeFieldMap,
        DoubleFieldMap,
        IntegerFieldMap
    }

    /// <summary>
    /// A field as a provider knows it: its name and the kind of value it holds.
    /// </summary>
    public class FieldDefinition
    {
        private string name = "";
        private FieldMapType fieldType;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public FieldMapType FieldType
        {
            get { return fieldType; }
            set { fieldType = value; }
        }
    }

    /// <summary>
    /// One entry of FieldMap.xml: the field the criteria ask for by name, and the provider and
    /// field that answer it.
    /// </summary>
    public class FieldMap
    {
        private string name = "";
        private string providerId = "";
        private FieldDefinition destinationField = new FieldDefinition();

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string ProviderId
        {
            get { return providerId; }
            set { providerId = value; }
        }

        public FieldDefinition DestinationField
        {
            get { return destinationField; }
            set { destinationField = value; }
        }
    }

    /// <summary>
    /// A plug-in in the Plugins folder that reads task fields from another source.
    /// </summary>
    public interface IFieldProvider
    {
        string Id();

        /// <summary>
        /// Returns the value of the field for the task, or null when the provider has none.
        /// </summary>
        object RetrieveField(FieldDefinition field, MSProject.Task task);
    }

    /// <summary>
    /// Reads the field maps of a FieldMap.xml file, a serialized list of FieldMap.
    /// </summary>
    public class FieldMapManager
    {
        private string loadedFile;
        private List<FieldMap> maps;

        /// <summary>
        /// Returns the map whose name matches, or null. The file is read once and kept.
        /// </summary>
        public FieldMap GetMapByName(string fileName, string name)
        {
            if (maps == null || loadedFile != fileName)
            {
                using (TextReader reader = new StreamReader(fileName))
                {
                    maps = (List<FieldMap>)new XmlSerializer(typeof(List<FieldMap>)).Deserialize(reader);
                }
                loadedFile = fileName;
            }

            foreach (FieldMap map in maps)
            {
                if (map.Name == name)
                {
                    return map;
                }
            }
            return null;
        }
    }
}
