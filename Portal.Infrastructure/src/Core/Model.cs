/*
 * Plain model classes with no behaviour, used to hand content and handset data to callers. Game
 * and Wallpaper each nest a Provider and a ContentPrice. Handset nests an OS and reuses the Ping
 * data-layer HandsetBrand as its Brand. The example program reads Title, Provider.Name and
 * Price.Amount and Currency from each game, and Brand.Name, Model, OperatingSystem.Name and the
 * screen size from a handset.
 */
namespace Portal.Core.Domain.Model
{
    public class Price
    {
        public decimal Amount { get; set; }
        public string Currency { get; set; }
    }

    public class GameHandsetMap
    {
        public int ID { get; set; }
        public int ContentID { get; set; }
        public int HandsetID { get; set; }
        public string FileName { get; set; }
        public int FileType { get; set; }
    }
}

namespace Portal.Core.Domain.Model.Content
{
    public class Provider
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Has the same amount and currency as Price, plus the PriceClass label that a Ping content row
    /// carries.
    /// </summary>
    public class ContentPrice
    {
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public string PriceClass { get; set; }
    }

    public class Group
    {
        /// <summary>
        /// A single char, unlike the int ids of the other types here.
        /// </summary>
        public char ID { get; set; }
        public string Name { get; set; }
    }

    public class Category
    {
        public int ID { get; set; }
        public string ShortDescription { get; set; }
    }

    public class Game
    {
        public int ID { get; set; }
        public string ContentName { get; set; }
        public Provider Provider { get; set; }
        public string LanguageCode { get; set; }
        public string Title { get; set; }
        public string Controls { get; set; }
        public string Copyright { get; set; }
        public string LongDescription { get; set; }
        public string ShortDescription { get; set; }
        public string HowToPlay { get; set; }
        public string Features { get; set; }
        public string Overview { get; set; }
        public ContentPrice Price { get; set; }
    }

    public class Wallpaper
    {
        public int ID { get; set; }
        public string ContentName { get; set; }
        public Provider Provider { get; set; }
        public string LanguageCode { get; set; }
        public string Title { get; set; }
        public string Copyright { get; set; }
        public string Description { get; set; }
        public ContentPrice Price { get; set; }
    }
}

namespace Portal.Core.Domain.Model.Handsets
{
    public class OS
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    public class Handset
    {
        public int ID { get; set; }
        /// <summary>
        /// This is the Ping entity type itself rather than a model class of this namespace, so this
        /// model depends on the data layer.
        /// </summary>
        public TalvoLio.Data.Ping.HandsetBrand Brand { get; set; }
        public string Model { get; set; }
        public OS OperatingSystem { get; set; }
        /// <summary>
        /// Plain ints, where the Ping GetHandset_Result has nullable ScrWid and ScrHeg.
        /// </summary>
        public int ScreenWidth { get; set; }
        public int ScreenHeight { get; set; }
        public bool IsTouchScreen { get; set; }
    }
}
