// The states of a store product, kept as an int in ShopData
public static class ProductStatus
{
    public const int none = 0;
    public const int ready = 1;
    public const int owned = 2;
}
