using System;
namespace BelmeZa
{
    public abstract class Command : IDisposable
    {

        protected Command()
        {
        }


        /// <summary>
        /// Raised by CommandCompleted; CommandQueue subscribes to it when it starts running this
        /// command.
        /// </summary>
        internal event Action<Command, bool> OnCommandCompleted;


        //  m_CommandCondition check if the command can be rejected
        private Func<bool> m_CommandCondition;
        //  token action to execute when consuming command
        private Action<Command> m_CommandAction;


        public Func<bool> CommandCondition { get { return m_CommandCondition; } }
        public Action<Command> CommandAction { get { return m_CommandAction; } }


        //  To call in the constructor of inherited command
        protected void Init(Func<bool> commandCondition, Action<Command> tokenAction)
        {
            m_CommandCondition = commandCondition;
            m_CommandAction = tokenAction;
        }

        //  to call at the end of command execution
        public virtual void Dispose()
        {
            // After Dispose both delegates are null, so invoking CommandCondition or CommandAction
            // would throw.
            m_CommandCondition = null;
            m_CommandAction = null;
        }

        /// <summary>
        /// Does nothing when no handler is attached, e.g. before the queue has started this
        /// command.
        /// </summary>
        public void CommandCompleted(bool success)
        {
            if (OnCommandCompleted != null)
            {
                OnCommandCompleted(this, success);
            }
        }

    }
}
