namespace PrivaZo.ControllerTools.Communication
{
    /// <summary>
    /// This is the base connection parameters class that all connections
    /// will utilize.
    /// </summary>
    public abstract class ConnectionParameters
    {
        /// <summary>
        /// Timeout carried with the connection request; its unit is not fixed here.
        /// </summary>
        public int Timeout { get; set; }
    }
}
