/*
 * Reports app identity through IAppInformationService: name and version come from MAUI's AppInfo,
 * company strings are fixed here, and each platform subclass supplies PlatformName.
 */
using OCTech.Utilities.Services;

namespace OBDFusion.Services
{
	public abstract class MauiAppInformationService : IAppInformationService
	{
		public string Name
		{
			get;
		}

		public string Version
		{
			get;
		}

		public string CompanyName
		{
			get;
		}

		public string CompanyBaseName
		{
			get;
		}

		public string Copyright
		{
			get;
		}

		protected MauiAppInformationService()
		{
			Name = AppInfo.Current.Name;
			Version = AppInfo.Current.VersionString;
			CompanyName = "OCTech, LLC";
			CompanyBaseName = "OCTech";
			Copyright = $"Copyright © {DateTime.Now.Year} {CompanyName}";
		}

		public abstract string PlatformName
		{
			get;
		}
	}
}
