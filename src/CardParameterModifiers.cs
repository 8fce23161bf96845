/// <summary>
/// A change a skill made to a follower's or leader's life: to the current life or to the max
/// life. Set modifiers drop the changes before them.
/// </summary>
public interface ICardLifeModifier
{
}

/// <summary>
/// A change a skill made to a card's cost. Set modifiers drop the changes before them.
/// </summary>
public interface ICardCostModifier
{

	int CalcCost(int cost);
}

/// <summary>Adds to the attack ("add_offense").</summary>
public class OffenseAddModifier : ICardOffenseModifier
{
	public int Offense { get; private set; }

	public bool IsClearBeforeModifier { get { return false; } }

	public OffenseAddModifier(int offense)
	{
		Offense = offense;
	}

	public int CalcOffense(int offense)
	{
		return offense + Offense;
	}
}

/// <summary>Sets the attack to a value, dropping the changes before it.</summary>
public class OffenseSetModifier : ICardOffenseModifier
{
	public int Offense { get; private set; }

	public bool IsClearBeforeModifier { get { return true; } }

	public OffenseSetModifier(int offense)
	{
		Offense = offense;
	}

	public int CalcOffense(int offense)
	{
		return Offense;
	}
}

/// <summary>Multiplies the attack.</summary>
public class OffenseMultiplyModifier : ICardOffenseModifier
{
	public int Multipli { get; private set; }

	public bool IsClearBeforeModifier { get { return false; } }

	public OffenseMultiplyModifier(int multipli)
	{
		Multipli = multipli;
	}

	public int CalcOffense(int offense)
	{
		return offense * Multipli;
	}
}

/// <summary>Adds to the max life (the life rises with it).</summary>
public class MaxLifeAddModifier : ICardLifeModifier
{
	public int Life { get; private set; }

	public MaxLifeAddModifier(int life)
	{
		Life = life;
	}
}

/// <summary>Sets the max life to a value.</summary>
public class MaxLifeSetModifier : ICardLifeModifier
{
	public int Life { get; private set; }

	public MaxLifeSetModifier(int life)
	{
		Life = life;
	}
}

/// <summary>Adds to the current life only.</summary>
public class LifeAddModifier : ICardLifeModifier
{
	public int Life { get; private set; }

	public LifeAddModifier(int life)
	{
		Life = life;
	}
}

/// <summary>Sets the current life to a value.</summary>
public class LifeSetModifier : ICardLifeModifier
{
	public int Life { get; private set; }

	public LifeSetModifier(int life)
	{
		Life = life;
	}
}

/// <summary>Multiplies the current life.</summary>
public class LifeMultiplyModifier : ICardLifeModifier
{
	public int Multipli { get; private set; }

	public LifeMultiplyModifier(int multipli)
	{
		Multipli = multipli;
	}
}

/// <summary>Damage taken, kept in order with the other life changes.</summary>
public class DamageCardParameterModifier : ICardLifeModifier
{
	public int Value { get; private set; }

	public DamageCardParameterModifier(int value)
	{
		Value = value;
	}
}

/// <summary>Healing received, kept in order with the other life changes.</summary>
public class HealCardParameterModifier : ICardLifeModifier
{
	public int Value { get; private set; }

	public HealCardParameterModifier(int value)
	{
		Value = value;
	}
}

/// <summary>Halves the cost, rounding up.</summary>
public class CostHalfRoundUpModifier : ICardCostModifier
{

	public int CalcCost(int cost)
	{
		return (cost + 1) / 2;
	}
}

/// <summary>Adds to the cost (negative lowers it); the cost stays at 0 or more.</summary>
public class CostAddModifier : ICardCostModifier
{
	public int Cost { get; private set; }

	public CostAddModifier(int cost)
	{
		Cost = cost;
	}

	public int CalcCost(int cost)
	{
		int result = cost + Cost;
		return result < 0 ? 0 : result;
	}
}

/// <summary>Sets the cost to a value.</summary>
public class CostSetModifier : ICardCostModifier
{
	public int Cost { get; private set; }

	public CostSetModifier(int cost)
	{
		Cost = cost;
	}

	public int CalcCost(int cost)
	{
		return Cost;
	}
}

/// <summary>Adds to the count a union burst waits for.</summary>
public class UnionBurstCountAddModifier : ICardUnionBurstCountModifier
{
	public int UnionBurstCount { get; private set; }

	public bool IsClearBeforeModifier { get { return false; } }

	public UnionBurstCountAddModifier(int count)
	{
		UnionBurstCount = count;
	}

	public int CalcUnionBurstCount(int count)
	{
		int result = count + UnionBurstCount;
		return result < 0 ? 0 : result;
	}

	public ICardUnionBurstCountModifier Clone()
	{
		return new UnionBurstCountAddModifier(UnionBurstCount);
	}
}

/// <summary>Adds to the count a skybound art waits for.</summary>
public class SkyboundArtCountAddModifier : ICardSkyboundArtCountModifier
{
	public int SkyboundArtCount { get; private set; }

	public bool IsClearBeforeModifier { get { return false; } }

	public SkyboundArtCountAddModifier(int count)
	{
		SkyboundArtCount = count;
	}

	public int CalcSkyboundArtCount(int count)
	{
		int result = count + SkyboundArtCount;
		return result < 0 ? 0 : result;
	}

	public ICardSkyboundArtCountModifier Clone()
	{
		return new SkyboundArtCountAddModifier(SkyboundArtCount);
	}
}

/// <summary>Adds to the count a super skybound art waits for.</summary>
public class SuperSkyboundArtCountAddModifier : ICardSuperSkyboundArtCountModifier
{
	public int SuperSkyboundArtCount { get; private set; }

	public bool IsClearBeforeModifier { get { return false; } }

	public SuperSkyboundArtCountAddModifier(int count)
	{
		SuperSkyboundArtCount = count;
	}

	public int CalcSuperSkyboundArtCount(int count)
	{
		int result = count + SuperSkyboundArtCount;
		return result < 0 ? 0 : result;
	}

	public ICardSuperSkyboundArtCountModifier Clone()
	{
		return new SuperSkyboundArtCountAddModifier(SuperSkyboundArtCount);
	}
}
