/// <summary>
/// 按权重抽取的一项：Id 标识抽中的是谁，Weight 越大越容易抽中。
/// </summary>
public class RandomObject
{
    public int Id;

    public int Weight;
}
