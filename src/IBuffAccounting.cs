/*
 * Buff registry keyed by provider and int type, read back as a sum or a product.
 */
using System;

public interface IBuffAccounting
{
	event Action<int, float> BuffAdded;

	event Action<int, float> BuffRemoved;

	void AddBuff(object buffProvider, int type, float value);

	void RemoveBuff(object buffProvider, int type);

	float ReadBuffSum(int type);

	float ReadBuffProduct(int type);
}
