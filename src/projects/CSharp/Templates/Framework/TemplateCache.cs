/*
 * Holds loaded templates in a cache keyed by Id, with a second index grouping each template under
 * its concrete runtime type. Loaders add or replace entries through the internal Upsert methods.
 * Readers fetch a template by id, by id with a cast to a subtype, or get every entry filed under a
 * given type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.garrarel.snowstorm.versioning.census;

using allalor.common.caching;

namespace com.garrarel.snowstorm.template
{
	public class TemplateCache
	{
		#region Constructors
		
		public TemplateCache()
		{
			Cache = new Cache<Template, string>(t => t.Id);
			TemplatesByTypeSecondaryKey = Cache.AddSecondaryKey(t => t.GetType());

			// Comment to prevent AOT linking
			IEnumerable<Template> templates = new List<Template>().Intersect(new List<Template>());
			IEnumerable<CensusItem> censusItems = new List<CensusItem>().Intersect(new List<CensusItem>());
		}
		
		#endregion
		
		#region Properties
		
        public readonly Cache<Template, string> Cache;
        protected readonly Cache<Template, string>.SecondaryKey<System.Type> TemplatesByTypeSecondaryKey;
		
		public int Count { get { return Cache.Count; } }
		
		#endregion
		
		#region Methods
		
        public Template Get(string id)
        {
            // Empty ids are rejected with ArgumentNullException as well, not only null ones.
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException("id");
            }

			// This Cache cannot call for data
            return Cache[id];
        }
        
        public T Get<T>(string id)
            where T : Template
        {
            // A stored template of another type makes this cast throw InvalidCastException.
            return (T) Get(id);
        }
		
		public List<T> GetByType<T>() where T : Template
		{
			// The lookup uses typeof(T) against keys taken from GetType(), so templates are
			// grouped by their concrete type.
			return TemplatesByTypeSecondaryKey[typeof(T)].Cast<T>().ToList();
		}
		
		internal void Upsert(Template template)
		{
			if(template == null)
			{
                throw new ArgumentNullException("template");
			}
			// A single template is wrapped in a one-element list so both overloads share the
			// cache's batch upsert.
			Cache.Upsert(new List<Template>{template});
		}

		internal void Upsert(IEnumerable<Template> templates)
		{
			if(templates == null)
			{
                throw new ArgumentNullException("templates");
			}
			Cache.Upsert(templates);
        }
        
        public void Clear()
        {
        	Cache.Clear();
        }
		
		#endregion
	}
}
