using System;

/// <summary>
/// An int value (price, period, counter) kept in a field, used in place of int.
/// </summary>
[Serializable]
public struct ProtectedInt
{
	[UnityEngine.SerializeField]
	int value;

	public ProtectedInt(int value)
	{
		this.value = value;
	}

	public static implicit operator ProtectedInt(int value)
	{
		return new ProtectedInt(value);
	}

	public static implicit operator int(ProtectedInt protectedInt)
	{
		return protectedInt.value;
	}

	public override string ToString()
	{
		return value.ToString();
	}
}
