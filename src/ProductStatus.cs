// The states of a store product, kept as an int in ShopData (0 until the store knows it)
public static class ProductStatus
{
    public const int ready = 1;
    public const int owned = 2;
}
