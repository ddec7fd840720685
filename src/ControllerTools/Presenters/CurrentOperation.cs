/*
 * Holds one process-wide current-operation state so that only one tools operation can be claimed
 * at a time. A caller claims the slot with SetOperation, which succeeds only while the state is
 * Dormant. The caller releases it with SetDormant, passing the same operation it claimed. Every
 * read and write goes through the same lock, so a check-then-set cannot interleave with another
 * thread's.
 */
namespace ControllerTools.Presenters
{
    public static class CurrentOperation
    {
        private static readonly object stateLock = new object();

        private static ToolsOperations currentOperation = ToolsOperations.Dormant;

        /// <summary>
        /// Gets Current.
        /// </summary>
        public static ToolsOperations Current
        {
            get
            {
                ToolsOperations result;
                lock (stateLock)
                {
                    result = currentOperation;
                }
                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether is dormant.
        /// </summary>
        public static bool IsDormant
        {
            get
            {
                lock (stateLock)
                {
                    return currentOperation == ToolsOperations.Dormant;
                }
            }
        }

        /// <summary>
        /// The set operation.
        /// </summary>
        /// <param name="newOperation">The new operation.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public static bool SetOperation(ToolsOperations newOperation)
        {
            bool result = false;
            lock (stateLock)
            {
                // A claim made while another operation is current returns false and leaves that
                // operation in place. For example, claiming A while B is current fails, and so
                // does claiming A while A is current.
                if (currentOperation == ToolsOperations.Dormant)
                {
                    currentOperation = newOperation;
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// The set dormant.
        /// </summary>
        /// <param name="requiredOperation">The required operation.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public static bool SetDormant(ToolsOperations requiredOperation)
        {
            bool result = false;
            lock (stateLock)
            {
                // A release naming any operation other than the current one is ignored and returns
                // false, so one caller cannot end another's claim. Passing Dormant while already
                // dormant returns true.
                if (requiredOperation == currentOperation)
                {
                    currentOperation = ToolsOperations.Dormant;
                    result = true;
                }
            }

            return result;
        }
    }
}
