using Models;

namespace CrossPromoSDK
{
    public enum GameGenreType { Racing, Puzzle, Shooting, Simulation, Sports }

    /// <summary>
    /// One promoted game, as the cross-promotion server lists it.
    /// </summary>
    public class CrossPromoModel
    {
        public long ID { get; set; }
        public string GameName { get; set; }
        public string AndroidID { get; set; }
        public ImageModel BannerImage { get; set; }
        public ImageModel IconImage { get; set; }
    }
}

namespace Models
{
    public class ImageModel
    {
        public string ImageURL { get; set; }
    }
}
