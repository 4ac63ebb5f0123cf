// Stand-in for NorroRix.Globalization's PLResourceManager: strings from the calling assembly
// or from a folder's .resources file.
using System;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;

namespace NorroRix.Globalization
{
	///<summary>Looks up the strings of one resource base name.</summary>
	public class PLResourceManager
	{
		private ResourceManager _RM;

		///<summary>The strings that the calling assembly embeds under BaseName.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PLResourceManager(string BaseName, bool LowLevel)
		{
			_RM = new ResourceManager(BaseName, Assembly.GetCallingAssembly());
		}

		///<summary>The strings of Folder/BaseName.resources.</summary>
		public PLResourceManager(string BaseName, string Folder)
		{
			_RM = ResourceManager.CreateFileBasedResourceManager(BaseName, Folder, null);
		}

		///<summary>The string of that name.</summary>
		public string GetString(string Name)
		{
			return _RM.GetString(Name);
		}
	}
}
