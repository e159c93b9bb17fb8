using System.Collections.Generic;
using FullSerializer;

/// <summary>
/// Credits serializable class.
/// </summary>
public class Credits 
{
    /// <summary>
    /// Members are read from the JSON keys named in fsProperty, not from the field names. The data
    /// nests as company, then job, then name.
    /// </summary>
    [fsProperty("companyList")]
    public List<CreditsCompanyEntry> CompanyList;
}

/// <summary>
/// Credits company entry serializable class.
/// </summary>
public class CreditsCompanyEntry
{
    [fsProperty("companyName")]
    public string CompanyName;

    [fsProperty("jobList")]
    public List<CreditsJobEntry> JobList;
}

/// <summary>
/// Credits job entry serializable class.
/// </summary>
public class CreditsJobEntry
{
    [fsProperty("title")]
    public string Title;

    [fsProperty("nameList")]
    public List<CreditsNameEntry> NameList;
}

/// <summary>
/// Credits name entry serializable class.
/// </summary>
public class CreditsNameEntry
{
    [fsProperty("name")]
    public string Name;
}
