/*
 * Holds one process-wide tools operation behind a lock, so only one operation can be running at a
 * time. SetOperation claims the slot only while it is Dormant, and SetDormant frees it only for
 * the operation that holds it. Both return whether they changed the state.
 */
namespace PrivaZo.ControllerTools.Presenters
{
	public static class CurrentOperation
	{
		private static readonly object stateLock = new object();

		private static ToolsOperations currentOperation = ToolsOperations.Dormant;


		public static ToolsOperations Current 
		{
			get
			{
				ToolsOperations current;
				lock (stateLock)
				{
					current = currentOperation;
				}

				return current;
			}
		}

		/// <summary>
		/// Returns false and changes nothing when another operation already holds the slot, so
		/// callers must check the result.
		/// </summary>
		public static bool SetOperation(ToolsOperations newOperation)
		{
			var ok = false;
			lock (stateLock)
			{
				if (currentOperation == ToolsOperations.Dormant)
				{
					currentOperation = newOperation;
					ok = true;
				}
			}
			return ok;
		}

		/// <summary>
		/// A caller releasing an operation it does not hold gets false, and the current operation
		/// stays.
		/// </summary>
		public static bool SetDormant(ToolsOperations requiredOperation)
		{
			var ok = false;
			lock (stateLock)
			{
				if (requiredOperation == currentOperation)
				{
					currentOperation = ToolsOperations.Dormant;
					ok = true;
				}
			}
			return ok;
		}

		public static bool IsDormant
		{
			get
			{
				bool dormant;
				lock (stateLock)
				{
					dormant = currentOperation == ToolsOperations.Dormant;
				}
				return dormant;
			}
		}
	}
}
