/*
 * Describes one opponent: a user id, a Facebook id, a first and last name and experience, each
 * filled from the JSON key in its fsProperty attribute. WeeklyResultsData uses it for the best and
 * worst match.
 */
using FullSerializer;

public class RivalData : AbstractServerData
{
    [fsProperty("userId")]
    public long UserId;
    
    [fsProperty("facebookId")]
    public string FacebookId;
    
    [fsProperty("firstName")]
    public string FirstName;
    
    [fsProperty("lastName")]
    public string LastName;
    
    [fsProperty("experience")]
    public int Experience;
}
