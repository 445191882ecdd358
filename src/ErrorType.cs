        
namespace Docs.Excel
{
    /// <summary>
    /// Contains methods that provides getting type of error.
    /// </summary>
	internal struct ErrorType
	{
        /// <summary>
        /// Determines type of error.
        /// </summary>
        /// <param name="Error">Code that mean to error or boolean vale.</param>
        /// <param name="FlagErrBool">Indicates that this error or boolean.</param>
        /// <returns>Return representation of Error at the form of string.</returns>
        public static string GetTypeError(byte Error, byte FlagErrBool)
        {          
            // A zero flag means a boolean. Only a value of 1 is "true".
            if (FlagErrBool == 0)
            {
                if (Error == 1)                
                    return "true";                
                return "false";                           
            }
            else
            {
                // Known error codes map to their display text. An unknown code gives "", which
                // looks the same as an empty text result.
                switch(Error)
                {
                    case 0x00:
                        return "#NULL!";                        
                    case 0x07:
                        return "#DIV/0!";                        
                    case 0x0f:
                        return "#VALUE!";                        
                    case 0x17:
                        return "#REF!";                        
                    case 0x1d:
                        return "#NAME?";                        
                    case 0x24:
                        return "#NUM!";                        
                    case 0x2A:
                        return "#N/A";                        
                    default :
                        return "";
                }              
            }
        }
        /// <summary>
        /// Gets the ID of error.
        /// </summary>
        /// <param name="Value">Value.</param>
        /// <returns>Return the ID.</returns>
        public static byte GetIdOfError(string Value)                                  
        {
            // This is the reverse of the error branch of GetTypeError, and matching is exact and
            // case-sensitive. "#DIV/0!" gives 0x07, which maps back to "#DIV/0!". Any other
            // string, including "true", gives 0xff, which maps back to "".
            switch(Value)
            {
                case "#NULL!":
                    return 0x00;                                         
                case "#DIV/0!":
                    return 0x07;                    
                case "#VALUE!":
                    return 0x0f;                                   
                case "#REF!":
                    return 0x17;                                  
                case "#NAME?":
                    return 0x1d;                                
                case "#NUM!":
                    return 0x24;                                 
                case "#N/A":
                    return 0x2A;                                                                                    
                default:
                    return 0xff;                                  
            }
        }
    }
}
