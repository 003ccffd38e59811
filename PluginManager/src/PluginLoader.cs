/*
 * Finds plugin classes by scanning every DLL in a "Plugins" folder next to the executing assembly
 * and instantiating the types that implement a given interface. GetPluginList builds a new list on
 * each call. LoadProviderPlugin keeps its IFieldProvider list in providerCache and returns the
 * provider whose Id matches. Failures are recorded in LastError rather than thrown, except for a
 * missing plugin folder.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;

using FieldCommon;

namespace PluginManager
{
    public class PluginLoader
    {
        /// <summary>
        /// Holds only the most recent failure message, and a later successful call does not clear
        /// it.
        /// </summary>
        private string lastError;
        public string LastError
        {
            get { return lastError; }
            set { lastError = value; }
        }

        /// <summary>
        /// Filled on the first LoadProviderPlugin call and reloaded on any later call that finds it
        /// empty.
        /// </summary>
        private List<IFieldProvider> providerCache;

        private string GetPluginLocation()
        {
            string pluginDirectory = Assembly.GetExecutingAssembly().CodeBase;
            pluginDirectory = new Uri(pluginDirectory).LocalPath.Replace('\\', '/');
            pluginDirectory = pluginDirectory.Substring(0, pluginDirectory.LastIndexOf('/'));
            pluginDirectory = pluginDirectory.Replace('/', '\\');
            pluginDirectory = pluginDirectory + '\\' + @"Plugins";
            return pluginDirectory;
        }

        public List<T> GetPluginList<T>(Type Interface)
        {
            List<string> pluginDlls = new List<string>();
            List<T> Plugins = new List<T>();
            // This call is outside the try, so a missing Plugins folder throws to the caller.
            pluginDlls.AddRange(Directory.GetFiles(GetPluginLocation(), "*.dll"));

            foreach (string plugin in pluginDlls)
            {
                try
                {
                    AssemblyName pluginName = AssemblyName.GetAssemblyName(plugin);
                    Assembly pluginAssembly = Assembly.Load(pluginName);
                    Type[] types = pluginAssembly.GetTypes();
                    // Every non-abstract type implementing the interface is instantiated through
                    // its parameterless constructor and cast to T, so T must be that interface or
                    // a base of it. A type that cannot be created is noted in LastError and the
                    // other types are still loaded.
                    foreach (Type type in types)
                    {
                        if (!type.IsAbstract
                            && type.GetInterface(Interface.FullName) != null)
                        {
                            try
                            {
                                Plugins.Add((T)Activator.CreateInstance(type));
                            }
                            catch (Exception ex)
                            {
                                lastError = ex.Message;
                            }
                        }
                    }
                }
                catch (ReflectionTypeLoadException ex)
                {
                    // Written relative to the current working directory, replacing any earlier log
                    // text.
                    File.WriteAllText("PluginLoader.log", ex.Message);
                }
                catch (System.BadImageFormatException)
                {
                }
                catch (Exception ex)
                {
                    lastError = ex.Message;
                }
            }
            return Plugins;
        }

        public IFieldProvider LoadProviderPlugin(string id)
        {
            IFieldProvider ret = null;

            // If no provider was found, the folder is scanned again on every call.
            if (providerCache == null || providerCache.Count == 0)
            {
                providerCache = GetPluginList<IFieldProvider>(typeof(IFieldProvider));
            }

            if (providerCache != null)
            {
                foreach (IFieldProvider provider in providerCache)
                {
                    // Ordinal string comparison. The first match wins, so with duplicate ids the
                    // provider loaded earliest is returned, and null is returned when nothing
                    // matches.
                    if (provider.Id() == id)
                    {
                        ret = provider;
                        break;
                    }
                }
            }

            return ret;
        }
    }
}
