using System.Resources;

namespace SyvoTo.My
{
	/// <summary>
	/// The program's resources (My.Resources): the yes and no texts.
	/// </summary>
	internal static class Resources
	{
		private static readonly ResourceManager resourceManager = new ResourceManager("SyvoTo.My.Resources", typeof(Resources).Assembly);

		internal static object GetObject(string name)
		{
			return resourceManager.GetObject(name);
		}
	}
}
