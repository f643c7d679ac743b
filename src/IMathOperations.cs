namespace torneTec.ModelDesk.RoadGenerator.Data
{
    /// <summary>
    /// Common interface for important mathmatical functions.
    /// </summary>
    /// <typeparam name="K">
    /// Key of data structur.
    /// </typeparam>
    public interface IMathOperations<K>
    {
        /// <summary>
        /// Adds an object with a given key.
        /// </summary>
        /// <param name="Summand">
        /// Key to Add.
        /// </param>
        /// <returns>
        /// Value.
        /// </returns>
        K Sum(K Summand);

        /// <summary>
        /// Subtracts an object with a given key.
        /// </summary>
        /// <param name="Subtrahend">
        /// Key to Subtract.
        /// </param>
        /// <returns>
        /// Value.
        /// </returns>
        K Subtract(K Subtrahend);

        /// <summary>
        /// Returns the distance betweeen References Z-Value and this Z-Value.
        /// </summary>
        /// <param name="Reference">
        /// Reference Point or Item.
        /// </param>
        /// <returns>
        /// Offset.
        /// </returns>
        double DistanceTo(K Reference);
    }
   
}
