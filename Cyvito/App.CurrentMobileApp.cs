/*
 * Part of App that keeps one shared Random and, on first use only, works out which MobileApp entry
 * in Constants describes the installed package.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugin.Fingerprint;
using Cyvito.Resources;
using Cyvito.Services;
using System.Linq;
using Cyvito.ApiClient;
using Cyvito.ApiModel;
using Cyvito.Services.Api;
using Cyvito.Services.Nfc;
using Polly.Wrap;
using System.Net.Http;
using Polly;
using Cyvito.Services.Barcode;
using Xamarin.Essentials;
using Microsoft.AppCenter;
using Cyvito.Models;

namespace Cyvito
{
    public partial class App : Application
    {
        public static Random Rand { get; } = new Random();

        /// <summary>
        /// The package name match is exact and case-sensitive, and First throws when Value is first
        /// read if no entry matches.
        /// </summary>
        private static readonly Lazy<MobileApp> _currentMobileApp = new Lazy<MobileApp>(
            () => Constants.MobileApplications.Where(
                x => x.PackageName == AppInfo.PackageName).First()
            );
    }
}
