/*
 * Exercises two AFramework pieces without playing. For BigInteger it covers display strings,
 * products with floats, comparisons with long and the JSON form. For ObjectPool it covers the
 * per-prefab cache, reuse of a returned object and growth when every object is taken.
 */
using AFramework;
using DunkMaster;
using UnityEngine;
using Xunit;

public class FrameworkTests : World
{
    [Fact]
    public void BigIntegerShowsSuffixesTruncatesFloatProductsAndComparesWithLong()
    {
        Assert.Equal("999", new BigInteger(999).ToShortDisplayString());
        // 1599 shows as 1.5K, so the short form truncates rather than rounds.
        Assert.Equal("1.5K", new BigInteger(1599).ToShortDisplayString());
        Assert.Equal("12.3M", new BigInteger(12345678).ToDisplayString());
        Assert.Equal("1.0T", new BigInteger(1000000000000).ToDisplayString(true));
        // Past T the suffixes become letter pairs, with aa at 10^15. By the same steps of 1000, ah
        // is 10^36, so 8.5 * 10^37 below reads 85.0ah.
        Assert.Equal("1.0aa", new BigInteger("1000000000000000").ToShortDisplayString());
        Assert.Equal("-2.5K", new BigInteger(-2500).ToShortDisplayString());
        // With true, 12345 stays whole while 10^12 still becomes 1.0T.
        Assert.Equal("12345", new BigInteger(12345).ToDisplayString(true));

        // Products with a float drop the fraction: 5% of 119 HP is 5, 15 * 1.1 is 16.
        Assert.Equal("5", (0.05f * new BigInteger(119)).ToString());
        Assert.Equal("16", (new BigInteger(15) * 1.1f).ToString());
        Assert.Equal("1", ((BigInteger)1.9f).ToString());
        Assert.Equal("3", (new BigInteger(7) / 2).ToString());

        // long.MaxValue + 1 must not wrap around, as the three comparisons with long show.
        BigInteger huge = new BigInteger(long.MaxValue) + 1;
        Assert.False(huge < long.MaxValue);
        Assert.True(huge > long.MaxValue);
        Assert.True(new BigInteger(long.MaxValue - 1) < long.MaxValue);
        // Max picks huge - 1, which is long.MaxValue again, so ToLong still fits.
        Assert.Equal(long.MaxValue, BigInteger.Max(huge - 1, 4).ToLong());

        // Saved as its decimal text, past the range of a long too.
        string json = JsonUtility.ToJson(huge * huge);
        // huge * huge is 2^126, stored as the string field mValue so no numeric type's range
        // limits it.
        Assert.Equal("{\"mValue\":\"85070591730234615865843651857942052864\"}", json);
        Assert.Equal("85.0ah", JsonUtility.FromJson<BigInteger>(json).ToShortDisplayString());
    }

    [Fact]
    public void APoolReusesAReturnedObjectAndGrowsWhenAllAreInUse()
    {
        PooledObject prefab = Resources.Load<FlyingDamage>("Prefabs/FlyingDamage");
        ObjectPool pool = ObjectPool.GetPool(prefab);
        // The same prefab always gets the same pool, which already holds 20 made children.
        Assert.Same(pool, ObjectPool.GetPool(prefab));
        int cached = pool.transform.childCount;
        Assert.Equal(20, cached);

        PooledObject[] taken = new PooledObject[cached];
        for (int i = 0; i < cached; ++i)
        {
            taken[i] = pool.GetObject();
            Assert.True(taken[i].gameObject.activeSelf);
        }
        // With all 20 taken, the next call adds a 21st child instead of handing out one still in
        // use.
        PooledObject extra = pool.GetObject();
        Assert.Equal(cached + 1, pool.transform.childCount);
        Assert.DoesNotContain(extra, taken);

        // The object is detached first to check that ReturnToPool puts it back under the pool. It
        // is then the next one handed out, and the count stays at 21.
        taken[3].transform.SetParent(null);
        taken[3].ReturnToPool();
        Assert.Same(pool.transform, taken[3].transform.parent);
        Assert.Same(taken[3], pool.GetObject());
        Assert.Equal(cached + 1, pool.transform.childCount);
    }
}
