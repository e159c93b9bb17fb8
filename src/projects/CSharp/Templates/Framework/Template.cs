/*
 * Abstract base for data templates identified by an id and a name. Both are serialized under the
 * keys "id" and "name" and can be set only inside the assembly. Two templates are equal when both
 * values match, and the hash uses only the id, so equal templates hash alike.
 */
using com.garrarel.snowstorm.template.attribute;

using FullSerializer;
using AllalorAMFSerializer.attribute;

namespace com.garrarel.snowstorm.template
{
	[TemplateComponent]
    public abstract class Template
    {
    	
    	#region Constructors
    	
        protected Template()
        {
        }
        
        #endregion
		
        #region Properties
		
        [fsProperty("id")]
        public string Id { get; internal set; }
        
        [fsProperty("name")]
        public string Name { get; internal set; }
        
        #endregion
        
        public override bool Equals (object obj)
        {
        	Template template = obj as Template;
        	if(template == null)
        	{
        		return false;
        	}
        	return Id == template.Id && Name == template.Name;
        }
        
        public override int GetHashCode ()
        {
        	return Id.GetHashCode ();
        }
    }
}
