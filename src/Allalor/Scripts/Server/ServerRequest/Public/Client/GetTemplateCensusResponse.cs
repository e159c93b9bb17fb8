/*
 * Template census reply: where the template files are and their version number.
 */
using FullSerializer;

public class GetTemplateCensusResponse : AbstractResponse
{
	[fsProperty("path")]
	public string TemplatesFilesPath;
	
	[fsProperty("version")]
	public int CensusVersion;
}
