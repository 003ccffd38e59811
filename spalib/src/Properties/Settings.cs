using System;
using System.Configuration;

namespace spalib.Properties
{
    /// <summary>
    /// The user's settings: the scorecard file, the global prefilter used before scoring, the
    /// Longest Path Tool's last choices and the page where a license key is ordered.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// A single shared instance wrapped by Synchronized, so several threads can use it. Changes
        /// stay in memory until Save is called.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Empty means no file is chosen. getDefaultPath checks Length before calling File.Exists.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string ScorecardFile
        {
            get { return (string)this["ScorecardFile"]; }
            set { this["ScorecardFile"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool GlobalPrefilter
        {
            get { return (bool)this["GlobalPrefilter"]; }
            set { this["GlobalPrefilter"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool GlobalUseProjectFilter
        {
            get { return (bool)this["GlobalUseProjectFilter"]; }
            set { this["GlobalUseProjectFilter"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string GlobalProjectPrefilter
        {
            get { return (string)this["GlobalProjectPrefilter"]; }
            set { this["GlobalProjectPrefilter"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool GlobalUseCustomFilter
        {
            get { return (bool)this["GlobalUseCustomFilter"]; }
            set { this["GlobalUseCustomFilter"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string GlobalQuickFilterName
        {
            get { return (string)this["GlobalQuickFilterName"]; }
            set { this["GlobalQuickFilterName"] = value; }
        }

        /// <summary>
        /// The default operator is equality.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("=")]
        public string GlobalQuickFilterOperator
        {
            get { return (string)this["GlobalQuickFilterOperator"]; }
            set { this["GlobalQuickFilterOperator"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string GlobalQuickFilterValue
        {
            get { return (string)this["GlobalQuickFilterValue"]; }
            set { this["GlobalQuickFilterValue"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool LongestPathUseBaseline
        {
            get { return (bool)this["LongestPathUseBaseline"]; }
            set { this["LongestPathUseBaseline"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool LongestPathShowOnePath
        {
            get { return (bool)this["LongestPathShowOnePath"]; }
            set { this["LongestPathShowOnePath"] = value; }
        }

        /// <summary>
        /// Unlike the flags, the two date settings carry no default value attribute.
        /// </summary>
        [UserScopedSetting]
        public DateTime LongestPathStartDate
        {
            get { return (DateTime)this["LongestPathStartDate"]; }
            set { this["LongestPathStartDate"] = value; }
        }

        [UserScopedSetting]
        public DateTime LongestPathEndDate
        {
            get { return (DateTime)this["LongestPathEndDate"]; }
            set { this["LongestPathEndDate"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool LongestPathUseProjectStart
        {
            get { return (bool)this["LongestPathUseProjectStart"]; }
            set { this["LongestPathUseProjectStart"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool LongestPathUseProjectEnd
        {
            get { return (bool)this["LongestPathUseProjectEnd"]; }
            set { this["LongestPathUseProjectEnd"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool LongestPathUseSelectedTask
        {
            get { return (bool)this["LongestPathUseSelectedTask"]; }
            set { this["LongestPathUseSelectedTask"] = value; }
        }

        /// <summary>
        /// Application-scoped, so it has no setter and Save never writes a user value for it.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("https://www.belrovel.com/order")]
        public string OrderURL
        {
            get { return (string)this["OrderURL"]; }
        }
    }
}
