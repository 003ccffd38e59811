using System.Collections.Generic;

using VeltaRen;

namespace spalib
{
    /// <summary>
    /// Finds the criteria plug-in for a scorecard criteria among the plug-ins in the Plugins
    /// folder.
    /// </summary>
    public class PluginManager
    {
        private List<IBriveTro> plugins;

        /// <summary>
        /// Returns the plug-in whose id() is criteriaId, or null. The folder is read once for each
        /// PluginManager.
        /// </summary>
        public IBriveTro LoadCriteriaPlugin(string criteriaId)
        {
            if (plugins == null)
            {
                plugins = new global::PluginManager.PluginLoader().GetPluginList<IBriveTro>(typeof(IBriveTro));
            }

            foreach (IBriveTro plugin in plugins)
            {
                if (plugin.id() == criteriaId)
                {
                    return plugin;
                }
            }
            return null;
        }
    }
}
