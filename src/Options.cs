/// <summary>
/// Groups unsigned enums used as option values.
/// </summary>
internal class Options
{
    public enum ToggleState : uint 
	{
		Disabled = 0,
		
		Enabled = 1
	}
    public enum Marker : uint
	{ 
		Unset = 0
	}
    public enum Priority : uint 
    {
        /// <summary>
        /// Implicit values are 0, 1 and 2.
        /// </summary>
        Low,
        Medium,
        High,
	}
    
    public enum Phase : uint 
	{ 
		Phase0 = 0,

		Phase1 = 1,

		Phase2 = 2,

		Phase3 = 3,

		Phase4 = 4,

		Phase5 = 5,

		Phase6 = 6,

		Phase7 = 7,

		Phase8 = 8,

		Phase9 = 9,

		Phase10 = 10,

		Phase11 = 11
    }
    
    public enum Mode : uint 
    {
        Mode0 = 0,
        
        Mode1 = 1,

		/// <summary>
		/// These take implicit values 2 through 14, so the explicit Mode15 = 15 that follows
		/// continues the sequence without a collision.
		/// </summary>
		Mode2, Mode3, Mode4, Mode5, Mode6, Mode7, Mode8, Mode9, Mode10, Mode11, Mode12, Mode13 , Mode14,

		Mode15 = 15,

		Mode16 = 16,

		Mode17 = 17,

		Mode18 = 18,

		Mode19 = 19,

		Mode20 = 20
	}
    public enum Flag : uint
    {
        Flag0 = 0,
        
        Flag1 = 1,

		Flag2 = 2,

		/// <summary>
		/// Implicitly numbered 3 through 8.
		/// </summary>
		Flag3, Flag4, Flag5, Flag6, Flag7, Flag8
    }
}
