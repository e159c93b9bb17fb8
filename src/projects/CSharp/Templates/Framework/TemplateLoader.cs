/*
 * Loads census items of type "TEMPLATE" through the base census loader with the given parallelism.
 * LoadImpl wraps the caller's completion callback so that each non-null template is first upserted
 * into the singleton TemplateManager's cache. The caller's callback then runs even when loading
 * yielded null.
 */
using System;


using com.garrarel.snowstorm.versioning.census;
using com.garrarel.snowstorm.versioning.loaders;
using FullSerializer;

namespace com.garrarel.snowstorm.template.loaders
{
	public class TemplateLoader : CensusItemLoader<Template>
	{
        #region constants
        
        public const string CensusItemTemplateType = "TEMPLATE";
		
		#endregion

		public TemplateLoader(ushort parallelism) : base(parallelism, CensusItemTemplateType) {}


		protected override void LoadImpl(JSONLoader jsonLoader, CensusItem item, Action<Template> itemLoadComplete)
		{

            Action<Template> templateLoadComplete = (template) =>
            {
                if (template != null)
				{
                    TemplateManager.Instance.TemplateCache.Upsert(template);
				}
                if (itemLoadComplete != null)
                {
                    itemLoadComplete(template);
                }
            };
			
			base.LoadImpl(jsonLoader, item, templateLoadComplete);
		}
	}
}
