/*
 * Concrete command built directly from a condition delegate and an action delegate.
 */
using System;
namespace BelmeZa
{
    public class SimpleCommand : Command
    {
        public SimpleCommand(Func<bool> consumptionCondition, Action<Command> tokenAction)
        {
            Init(consumptionCondition, tokenAction);
        }
    }
}
