/// <summary>
/// An experience type paired with its quantity.
/// </summary>
public interface IUserExperience
{
    EExperienceType ExperienceType { get; }
    int Quantity { get; }
}
