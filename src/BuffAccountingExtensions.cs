/// <summary>
/// Lets callers name a buff by its BuffType where the accounting takes the buff's number.
/// </summary>
public static class BuffAccountingExtensions
{
    public static void AddBuff(this IBuffAccounting buffAccounting, object buffProvider, BuffType type, float value)
    {
        buffAccounting.AddBuff(buffProvider, (int) type, value);
    }

    public static void RemoveBuff(this IBuffAccounting buffAccounting, object buffProvider, BuffType type)
    {
        buffAccounting.RemoveBuff(buffProvider, (int) type);
    }

    public static float ReadBuffSum(this IBuffAccounting buffAccounting, BuffType type)
    {
        return buffAccounting.ReadBuffSum((int) type);
    }

    public static float ReadBuffProduct(this IBuffAccounting buffAccounting, BuffType type)
    {
        return buffAccounting.ReadBuffProduct((int) type);
    }
}
