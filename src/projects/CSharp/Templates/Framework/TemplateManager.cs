/*
 * Process-wide singleton that owns one TemplateCache, created in its private constructor, and
 * forwards id lookups to it. TemplateLoader fills this same cache, so a template can be found only
 * after its load has completed.
 */
using AllalorAMFSerializer;
using com.garrarel.snowstorm.versioning.census;
using com.garrarel.snowstorm.versioning.loaders;

namespace com.garrarel.snowstorm.template
{
	public sealed class TemplateManager : allalor.common.patterns.Singleton<TemplateManager>
	{
		#region Constructors
		
		private TemplateManager()
		{
			InstantiateCaches();
		}

		#endregion
		
		#region Properties
		
		public TemplateCache TemplateCache { get; private set; }
		
		#endregion
		
		#region Initialization
        private void InstantiateCaches()
        {
			TemplateCache = new TemplateCache();
        }

		#endregion

		#region Methods
		
		public Template GetTemplate(string id)
		{
		 	return TemplateCache.Get(id);
		}

		public T GetTemplate<T>(string id)
			where T : Template
		{
			return TemplateCache.Get<T>(id);
		}
		
		#endregion
	}
}
