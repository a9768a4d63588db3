namespace Common.Util.CalcEngine
{
    /// <summary>
    /// Class that represents calculation functions in CalcEngine.
    /// </summary>
    public class FunctionDefinition
    {
        /// <summary>
        /// Minimal number of parameters for the function.
        /// </summary>
        public int ParmMin;
        /// <summary>
        /// Maximum number of parameters for the function.
        /// </summary>
        public int ParmMax;
        /// <summary>
        /// Function to evaluate.
        /// </summary>
        public CalcEngineFunction Function;
        /// <summary>
        /// Creates a new FunctionDefinition with given parameter range and evaluation function.
        /// </summary>
        /// <param name="parmMin">Minimal number of parameters.</param>
        /// <param name="parmMax">Maximal number of parameters.</param>
        /// <param name="function">Function to evaluate.</param>
        public FunctionDefinition(
            int parmMin,
            int parmMax,
            CalcEngineFunction function)
        {
            // The values are stored as given. Nothing here checks that parmMin is at most parmMax,
            // that either is non-negative, or that function is non-null, so any such checks rest
            // with the code that uses this definition.
            ParmMin = parmMin;
            ParmMax = parmMax;
            Function = function;
        }
    }

    
}
