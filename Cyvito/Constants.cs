/*
 * Static configuration tables for the app: two limits, a list of server environments, the
 * per-package app profiles and the supported language codes. Each MobileApplications entry points
 * into Environments by name, and App picks one profile by matching the running package name, so
 * the lists are used together at start-up. Static field initializers run in the order written, so
 * Environments is built before MobileApplications looks up into it. The lists are created once,
 * when Constants is first touched, and every caller then shares them.
 */
using System.Collections.Generic;
using System.Linq;

using Cyvito.ApiModel.Roaming;
using Cyvito.ApiModel.Client;
using Cyvito.Models;
using Cyvito.Resources;

namespace Cyvito
{
    /// <summary>
    /// Any failure while these lists are built, such as a DefaultEnvironment name with no match,
    /// surfaces as a TypeInitializationException on first access to any of the lists, and the type
    /// stays unusable for the rest of the process.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Because this is const, it and MAX_PRICE are copied into each calling assembly at build
        /// time, so a change takes effect only in callers that are rebuilt.
        /// </summary>
        public const int MAX_TICKETS = 20;
        /// <summary>
        /// The m suffix makes this a decimal, so comparisons against decimal prices are exact
        /// rather than binary floating point.
        /// </summary>
        public const decimal MAX_PRICE = 500m;

        /// <summary>
        /// Here readonly only fixes the field, and the list itself can still be changed at run
        /// time, with every reader seeing the change. Names are matched exactly by the
        /// DefaultEnvironment lookups below, so the hyphen in DEMO-KUB and the casing of TallaTro
        /// matter. The entries named "-" set no properties and keep whatever defaults Env gives,
        /// and a lookup of "-" returns the first of them.
        /// </summary>
        public static readonly List<Env> Environments = new List<Env>() {
                new Env("DEMO_B") {
                    // Every named entry from DEMO_B through JALRAFEN_QA sets DefaultRegionID 1,
                    // and PROD, PP, QA and DEV set 54. RegionApi is set only for DEMO-KUB, QA and
                    // DEV, and VersionApi only for those three plus PROD and PP, so every other
                    // entry keeps Env's defaults for both.
                    DefaultRegionID = 1,
                    RoamingApi = "https://roaming-b.transit-demo.example/",
                },
                new Env("DEMO_V") {
                    DefaultRegionID = 1,
                    RoamingApi = "https://roaming-v.transit-demo.example",
                },
                new Env("-"),
                new Env("DEMO_ABT_PROD") {
                    DefaultRegionID = 1,
                    RoamingApi = "https://roaming.ticket-platform.example",
                },
                new Env("DEMO_ABT_DEV") {
                    DefaultRegionID = 1,
                    RoamingApi = "https://roaming.dev.ticket-platform.example",
                },
                new Env("DEMO-KUB") {
                    DefaultRegionID = 1,
                    RoamingApi = "https://roaming.demo.ticket-platform.example",
                    RegionApi = "http://192.168.150.162:5666",
                    VersionApi = "http://192.168.150.152:5667",
                },
                new Env("-"),
                new Env("SPB") {
                    DefaultRegionID = 1,
                    RoamingApi = "https://roaming.city-payments.example",
                },
                new Env("TallaTro") {
                    DefaultRegionID = 1,
                    RoamingApi = "https://roaming.urban-fare.example",
                },
                new Env("-"),
                new Env("JALRAFEN_PROD") {
                    DefaultRegionID = 1,
                    RoamingApi = "https://roaming.region-a.ticket-platform.example",
                },
                new Env("JALRAFEN_QA") {
                    DefaultRegionID = 1,
                    RoamingApi = "https://roaming.region-a-qa.ticket-platform.example",
                },
                new Env("-"),
                new Env("PROD") {
                    DefaultRegionID = 54,
                    RoamingApi = "https://roaming.transit-vendor.example",
                    VersionApi = "https://version-checker.transit-vendor.example",
                },
                new Env("PP") {
                    DefaultRegionID = 54,
                    RoamingApi = "https://preprod-roaming.transit-vendor.example",
                    VersionApi = "https://preprod-version-checker.transit-vendor.example",
                },
                new Env("QA") {
                    DefaultRegionID = 54,
                    RoamingApi = "https://qa-roaming.transit-vendor.example",
                    RegionApi = "http://192.168.150.162:5666",
                    VersionApi = "http://192.168.150.152:5667",
                },
                new Env("DEV") {
                    DefaultRegionID = 54,
                    RoamingApi = "https://dev-roaming.transit-vendor.example",
                    RegionApi = "http://192.168.150.162:5666",
                    VersionApi = "http://192.168.150.152:5667",
                },
                new Env("-"),
                new Env("Custom"),
                new Env("-")
        };

        /// <summary>
        /// Each package ID is compared with the running package name by exact, case-sensitive
        /// equality. "com.s_cyvito.Cyvito" and "com.s-cyvito.CyvitoMobile" are therefore distinct
        /// keys, and so are "com.s_cyvito.Jalrafen" and "com.Cyvito.Jalrafen". A package ID listed
        /// twice would resolve to the earlier entry, since App takes the first match. Each
        /// DefaultEnvironment is found with First over Environments, so renaming an environment
        /// without updating it here throws while Constants initialises. TallaTro is the only
        /// profile with an empty AppCenterConnectionString.
        /// </summary>
        public static readonly List<MobileApp> MobileApplications = new List<MobileApp>()
        {
            new MobileApp("com.s_cyvito.Cyvito")
            {
                // Entries come in pairs that share Name and Title but differ in package ID. Most
                // pairs also share DefaultEnvironment, but the two "ALVARIX" entries point at DEV
                // and PROD. A change to one entry does not carry over to its pair.
                // AppDeveloperName is read once while this type initialises and keeps that value.
                Name                    = "ALVARIX",
                Title                   = "Cyvito",
                AppCenterConnectionString = "APP_CENTER_APP_SECRET",
                AppDeveloperName        = LocalizationString.Common_CompanyNameALVARIX,
                DefaultEnvironment      = Environments.Where(x=>x.Name == "DEV").First(),
                MerchantId              = "",
                StoreUrl                = "https://play.google.com/store/apps/details?id=com.example.transitapp",
            },
            new MobileApp("com.s-cyvito.CyvitoMobile")
            {
                Name                    = "ALVARIX",
                Title                   = "Cyvito",
                AppCenterConnectionString = "APP_CENTER_APP_SECRET",
                AppDeveloperName        = LocalizationString.Common_CompanyNameALVARIX,
                DefaultEnvironment      = Environments.Where(x=>x.Name == "PROD").First(),
                MerchantId              = "merchant.example.transitapp",
                StoreUrl                = "https://itunes.apple.com/ru/app/transitapp/id0000000001",
            },
            new MobileApp("com.s_cyvito.SeldaDexCloud")
            {
                Name                    = "DALBELIO",
                Title                   = "Cyvito",
                AppCenterConnectionString = "APP_CENTER_APP_SECRET",
                AppDeveloperName        = LocalizationString.Common_CompanyNameALVARIX,
                DefaultEnvironment      = Environments.Where(x=>x.Name == "DEMO_ABT_PROD").First(),
                MerchantId              = "",
                StoreUrl                = "https://play.google.com/store/apps/details?id=com.example.cloudapp",
            },
            new MobileApp("cloud.seldadex.seldadex")
            {
                Name                    = "DALBELIO",
                Title                   = "Cyvito",
                AppCenterConnectionString = "APP_CENTER_APP_SECRET",
                AppDeveloperName        = LocalizationString.Common_CompanyNameALVARIX,
                DefaultEnvironment      = Environments.Where(x=>x.Name == "DEMO_ABT_PROD").First(),
                MerchantId              = "merchant.example.cloudapp",
                StoreUrl                = "https://itunes.apple.com/ru/app/cloudapp/id0000000002",
            },
            new MobileApp("com.s_cyvito.PeltebexV")
            {
                Name                    = "PeltebexV",
                Title                   = "Peltebex",
                AppCenterConnectionString = "APP_CENTER_APP_SECRET",
                AppDeveloperName        = LocalizationString.Common_CompanyNameALVARIX,
                DefaultEnvironment      = Environments.Where(x=>x.Name == "DEMO_V").First(),
                MerchantId              = "",
                StoreUrl                = "",
            },
            new MobileApp("com.cyvito.PeltebexV")
            {
                Name                    = "PeltebexV",
                Title                   = "Peltebex",
                AppCenterConnectionString = "APP_CENTER_APP_SECRET",
                AppDeveloperName        = LocalizationString.Common_CompanyNameALVARIX,
                DefaultEnvironment      = Environments.Where(x=>x.Name == "DEMO_V").First(),
                MerchantId              = "",
                StoreUrl                = "",
            },
            new MobileApp("com.s_cyvito.PeltebexE")
            {
                Name                    = "PeltebexE",
                Title                   = "Peltebex",
                AppCenterConnectionString = "APP_CENTER_APP_SECRET",
                AppDeveloperName        = LocalizationString.Common_CompanyNameALVARIX,
                DefaultEnvironment      = Environments.Where(x=>x.Name == "DEMO_B").First(),
                MerchantId              = "",
                StoreUrl                = "",
            },
            new MobileApp("com.cyvito.PeltebexE")
            {
                Name                    = "PeltebexE",
                Title                   = "Peltebex",
                AppCenterConnectionString = "APP_CENTER_APP_SECRET",
                AppDeveloperName        = LocalizationString.Common_CompanyNameALVARIX,
                DefaultEnvironment      = Environments.Where(x=>x.Name == "DEMO_B").First(),
                MerchantId              = "",
                StoreUrl                = "",
            },
            new MobileApp("com.s_cyvito.TelbeLioSPB")
            {
                Name                    = "TelbeLioSPB",
                Title                   = "TelbeLioSPB",
                AppCenterConnectionString = "APP_CENTER_APP_SECRET",
                AppDeveloperName        = LocalizationString.Common_CompanyNameALVARIX,
                DefaultEnvironment      = Environments.Where(x=>x.Name == "SPB").First(),
                MerchantId              = "",
                StoreUrl                = "",
            },
            new MobileApp("com.s_cyvito.TallaTro")
            {
                Name                    = "TallaTro",
                Title                   = "TallaTro",
                AppCenterConnectionString = "",
                AppDeveloperName        = LocalizationString.Common_CompanyNameALVARIX,
                DefaultEnvironment      = Environments.Where(x=>x.Name == "TallaTro").First(),
                MerchantId              = "",
                StoreUrl                = "",
            },
            new MobileApp("com.s_cyvito.Jalrafen")
            {
                Name                    = "DranorelGo",
                Title                   = "DranorelGo",
                AppCenterConnectionString = "APP_CENTER_APP_SECRET",
                AppDeveloperName        = LocalizationString.Common_CompanyNameALVARIX,
                DefaultEnvironment      = Environments.Where(x=>x.Name == "JALRAFEN_QA").First(),
                MerchantId              = "",
                StoreUrl                = "",
            },
            new MobileApp("com.Cyvito.Jalrafen")
            {
                Name                    = "DranorelGo",
                Title                   = "DranorelGo",
                AppCenterConnectionString = "APP_CENTER_APP_SECRET",
                AppDeveloperName        = LocalizationString.Common_CompanyNameALVARIX,
                DefaultEnvironment      = Environments.Where(x=>x.Name == "JALRAFEN_QA").First(),
                MerchantId              = "",
                StoreUrl                = "",
            },
        };

        /// <summary>
        /// Entries keep the order written and set only Code, as lower-case language-region pairs. A
        /// plain == comparison against a culture name cased as "en-US" would therefore not match.
        /// </summary>
        public static readonly List<Language> AppLangs = new List<Language>() {
            new Language() {
                // Code is set by an object initializer after Language's parameterless constructor
                // runs, so every other member keeps the value that constructor gives.
                Code = "en-us",
            },
            new Language() {
                Code = "en-gb",
            },

            new Language() {
                Code = "ru-ru"
            },
            new Language() {
                Code = "es-es",
            },
            new Language() {
                Code = "pl-pl",
            },
            new Language() {
                Code = "si-lk",
            },

            new Language() {
                Code = "ta-lk",
            },
            new Language() {
                Code = "hu-hu",
            },
        };
    }
}
