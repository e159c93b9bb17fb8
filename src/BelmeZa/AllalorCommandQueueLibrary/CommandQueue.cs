/*
 * Runs a list of commands one at a time. Start picks the first command whose condition holds,
 * subscribes to its completion event and invokes its action. Each successful completion then pulls
 * the next runnable command, until none remain. Commands whose condition is false when reached are
 * disposed and dropped. A failed completion disposes every pending command and raises
 * OnCommandQueueCompleted with false, while running out of commands raises it with true.
 * Completion can be reported through the command's own CommandCompleted or through the queue's
 * CommandCompleted.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace BelmeZa
{
    public class CommandQueue : IDisposable
    {

        /// <summary>
        /// Raised with true when the queue runs out of commands and with false as soon as a command
        /// reports failure.
        /// </summary>
        public event Action<bool> OnCommandQueueCompleted;


        public CommandQueue()
        {
            m_CommandList = new List<Command>();
        }

        /// <summary>
        /// Pending commands are dropped first and the running one is disposed after. Afterwards the
        /// list is null, which IsEmpty reports as empty.
        /// </summary>
        public void Dispose()
        {
            if (m_CommandList != null)
            {
                ClearCommand();
                m_CommandList = null;
            }
            if (m_CurrentCommand != null)
            {
                m_CurrentCommand.Dispose();
                m_CurrentCommand = null;
            }
        }


        /// <summary>
        /// A completion from any command other than the running one is logged and ignored, so a
        /// stale event cannot advance the queue.
        /// </summary>
        private void Command_OnCommandCompleted(Command command, bool success)
        {
            if (m_CurrentCommand != command)
            {
                Debug.LogWarning("The command that was just completed was not the m_CurrentCommand");
                return;
            }

            // The running slot is cleared before moving on so that ExecuteNextCommand can fill it
            // again.
            m_CurrentCommand.Dispose();
            m_CurrentCommand = null;


            // On failure none of the remaining commands run; they are disposed unexecuted.
            if (!success)
            {
                //  something went wrong
                ClearCommand();
                DispatchQueueCompleted(false);
                return;
            }

            ExecuteNextCommand();
        }


        /// <summary>
        /// Scans from the front. Commands whose condition is false are collected, and the first
        /// whose condition is true becomes current. For example, [A false, B true, C] disposes and
        /// removes A, runs B and leaves C queued.
        /// </summary>
        private void ExecuteNextCommand()
        {
            int lCount = m_CommandList.Count;

            // Starting or continuing with an empty list reports success at once.
            if (lCount == 0)
            {
                //  queue is empty
                DispatchQueueCompleted(true);
                return;
            }

            // Check for valid commands
            List<Command> lInvalidCommand = new List<Command>();

            // Try to find the next valid command
            for (int i = 0; i < lCount; ++i)
            {
                Command lCommand = m_CommandList[i];

                if (lCommand.CommandCondition())
                {
                    // Removing inside the loop does not disturb the indices because the loop exits
                    // right after.
                    m_CommandList.Remove(lCommand);

                    m_CurrentCommand = lCommand;
                    break;
                }
                else
                {
                    lCommand.Dispose();
                    lInvalidCommand.Add(lCommand);
                }
            }

            // Remove all invalid command from queue
            for (int i = 0; i < lInvalidCommand.Count; ++i)
            {
                // Invalid commands are removed only after the scan so that the indices stay stable
                // during it.
                m_CommandList.Remove(lInvalidCommand[i]);
            }
            lInvalidCommand.Clear();
            lCount = m_CommandList.Count;

            // No valid command and empty queue mean we're done!
            if (m_CurrentCommand == null && lCount == 0)
            {
                // Reached when every remaining command failed its condition, so they were all
                // dropped.
                DispatchQueueCompleted(true);
            }

            if (m_CurrentCommand != null)
            {
                // Subscribing before invoking the action means a command that completes
                // synchronously inside its own action is still routed back here.
                m_CurrentCommand.OnCommandCompleted += Command_OnCommandCompleted;

                // Call command action Delegate
                m_CurrentCommand.CommandAction(m_CurrentCommand);
            }
        }

        private void DispatchQueueCompleted(bool success)
        {
            if (OnCommandQueueCompleted != null)
            {
                OnCommandQueueCompleted(success);
            }
        }



        /*
         * Specialized Wrappers
         */
        public void AddCommand(Action<Command> commandAction)
        {
            //  Create a command with always TRUE execution condition
            SimpleCommand lToken = new SimpleCommand(() => true, commandAction);

            AddCommand(lToken);
        }

        public void AddCommand(Func<bool> commandCondition, Action<Command> commandAction)
        {
            SimpleCommand lToken = new SimpleCommand(commandCondition, commandAction);

            AddCommand(lToken);
        }

        public void AddCommand(Command command)
        {
            m_CommandList.Add(command);
        }

        public void Start()
        {
            ExecuteNextCommand();
        }

        /// <summary>
        /// Lets the caller finish the running command without holding a reference to it. Throws
        /// when nothing is running.
        /// </summary>
        public void CommandCompleted(bool success)
        {
            if (m_CurrentCommand == null)
            {
                throw new System.InvalidOperationException("No command are currently being executed.");
            }

            Command_OnCommandCompleted(m_CurrentCommand, success);
        }

        /// <summary>
        /// Clear this instance.
        /// </summary>
        public void ClearCommand()
        {
            for (int i = 0; i < m_CommandList.Count; ++i)
            {
                // Detaching the handler is harmless for commands that never had it attached.
                m_CommandList[i].OnCommandCompleted -= Command_OnCommandCompleted;
                m_CommandList[i].Dispose();
            }

            m_CommandList.Clear();
        }

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        public bool IsEmpty
        {
            get { return m_CommandList == null || m_CommandList.Count == 0; }
        }


        private List<Command> m_CommandList;
        private Command m_CurrentCommand;
    }
}
