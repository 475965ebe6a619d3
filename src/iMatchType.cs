// star icon sides for Menu.GetStarIcon
public static class iMatchType
{
    public const int home = 1;
    public const int away = 2;
}
