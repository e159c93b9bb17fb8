/*
 * Attribute allowed once per field that ties a power-up entry to a unique string identifier, a
 * configuration type and a game logic type, all fixed at construction.
 */
using System;

[AttributeUsage(AttributeTargets.Field, AllowMultiple=false)]
public class PowerUpAttribute : Attribute
{
    public readonly string UniqueIdentifier;
    public readonly Type ConfigurationType;
    public readonly Type GameLogicType;
  
  
    public PowerUpAttribute(string aUniqueIdentifier, Type aConfigurationType, Type aGameLogicType)
    {
        this.UniqueIdentifier = aUniqueIdentifier;
        this.ConfigurationType   = aConfigurationType;
        this.GameLogicType  = aGameLogicType;
    }
}
