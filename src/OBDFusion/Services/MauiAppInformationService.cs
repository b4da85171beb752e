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

		}

		public abstract string PlatformName
		{
			get;
		}
	}
}
