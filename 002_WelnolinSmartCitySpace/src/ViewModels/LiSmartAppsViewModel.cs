/*
 * Holds the list of app entries for a view and turns app URLs into short host-based labels. Both
 * properties set their values through SetProperty, which raises change notifications so bound
 * views refresh.
 */
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.Models;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Resources;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class LiSmartAppsViewModel: BaseViewModel
    {
        #region Contructor

        public LiSmartAppsViewModel(List<Lisk_Apps> listApps)
        {
            ListApps = listApps;

        }

        #endregion

        #region Properties
        List<Lisk_Apps> listApps = new List<Lisk_Apps>();
        public List<Lisk_Apps> ListApps
        {
            get { return listApps; }
            set { SetProperty(ref listApps, value); }
        }

        private bool _isList = true;
        public bool IsList
        {
            get { return _isList; }
            set { SetProperty(ref _isList, value); }
        }
        #endregion

        #region Methods
        public string GetTruncatePath(string path)
        {
            var uri = new Uri(path);
            // Segments[0] is always "/", so a URL with no path after the host has no Segments[1]
            // and only the host is returned.
            if (uri.Segments.Length < 2)
                return uri.Host;
            return uri.Host + "/" + uri.Segments[1] + "..";
        }

        #endregion
    }
}
