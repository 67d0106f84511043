/*
 * The slots an outfit can occupy; table Position strings are parsed by these names.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 时装部位
    /// </summary>
    public enum FashionPos
    {
        Helmet,
        Mask,
        Weapon,
        Wing,
        Belt,
        Bracer,
    }
}
