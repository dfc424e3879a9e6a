/// <summary>
/// Hardpoints.
/// </summary>
class SpeedGovernor
{
    /*
	 * In order to only trigger the movement once per thumbstick
	 * movement, we need hardpoints; which means some hard-to-code
	 * values instead of progressional. (That is, we simply refuse
	 * to register small values!)
	 * 
	 * As well as the actual input we're attempting to filter through.
	 */

	public SpeedGovernor(float hardValue, bool autoDouble)
	{
		m_hardValue = hardValue;
		m_autoDouble = autoDouble;
		m_triggered = false;
	}

	public float GetThreshold()
	{
		// The threshold is ten percent above the hard value, so a hard value of 0.5 gives 0.55.
		return m_hardValue * 1.1f;
	}

	public void Update(float value)
	{
		// Input must be strictly above the threshold. Any value at or below it clears the flag.
		if(value > GetThreshold())	// Normal lenient hardpoint.
		{
			m_triggered = true;						// Add the notch.
			return;
		}

		m_triggered = false;
	}

	public uint GetMultiplier()
	{
		// This multiplication allows double/triple/whatever the
		// number of notch triggers per thumbstick movement.

		if(m_autoDouble)		// Autototrigger always wins, especially as feature use test.
			return 2;

		if(m_triggered)
			return 2;

		return 1;
	}

	public float GetValue()
	{
		// The hard value times 1 or 2, so 0.5 with autoDouble gives 1.0.
		return m_hardValue * GetMultiplier();
	}

	private float m_hardValue;		// Hardvalue is what it says it is.
	private bool m_autoDouble;
	private bool m_triggered;        // Already triggered flag.
}
