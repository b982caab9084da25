// Stand-in for the SensorsAnalyticsYN analytics SDK, a vendor service that can't be had here: the
// members the board program calls, keeping what it registers and sending nothing anywhere.
using System;
using System.Collections.Generic;

namespace SensorsAnalyticsYN
{
    public enum ProductLine
    {
        Recorder
    }

    public enum IdentiType
    {
        teacher,
        student
    }

    public class YNDataAnalytics
    {
        public Func<object, string> Serializer { get; private set; }
        public ProductLine ProductLine { get; private set; }
        public string ProductCode { get; private set; }
        public string ProductVersion { get; private set; }
        public string UserId { get; private set; }
        public IdentiType IdentiType { get; private set; }
        public string OrgCode { get; private set; }
        public bool RunType { get; private set; }
        public Dictionary<string, object> SuperProperties { get; private set; }

        internal YNDataAnalytics(Func<object, string> serializer, ProductLine productLine, string productCode, string productVersion)
        {
            Serializer = serializer;
            ProductLine = productLine;
            ProductCode = productCode;
            ProductVersion = productVersion;
            SuperProperties = new Dictionary<string, object>();
        }

        public YNDataAnalytics RegisterButtonClickTrack()
        {
            return this;
        }

        public YNDataAnalytics RegisterViewShowTrack()
        {
            return this;
        }

        public void RegisterUserId(string userId)
        {
            UserId = userId;
        }

        public void RegisterIdentiType(IdentiType identiType)
        {
            IdentiType = identiType;
        }

        public void RegisterOrgCode(string orgCode)
        {
            OrgCode = orgCode;
        }

        public void RegisterRunType(bool runType)
        {
            RunType = runType;
        }

        public void RegisterSuperPropperties(Dictionary<string, object> properties)
        {
            foreach (var property in properties)
            {
                SuperProperties[property.Key] = property.Value;
            }
        }
    }

    public static class YNDataAnalyticsManager
    {
        public static YNDataAnalytics GetYNDataAnalytics(Func<object, string> serializer, ProductLine productLine, string productCode, string productVersion)
        {
            return new YNDataAnalytics(serializer, productLine, productCode, productVersion);
        }
    }

    public static class YNDataAnalyticsLocator
    {
        public static YNDataAnalytics Current { get; private set; }

        public static void SetCurrent(YNDataAnalytics analytics)
        {
            Current = analytics;
        }
    }
}
