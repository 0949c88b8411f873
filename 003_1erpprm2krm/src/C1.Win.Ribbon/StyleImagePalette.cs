namespace C1.Win.Ribbon
{
    // The places whose colour RibbonStyle.GetImageColor gives to the one-colour images of the items shown there.
    public enum StyleImagePalette
    {
        RibbonItem = 0,
        FormItem = 1,
        StatusBar = 2,
        GalleryItem = 3,
        DropDown = 4,
    }
}
