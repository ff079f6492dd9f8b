/*
 * Groups numeric and text identifiers for kiosk types, media path types and their categories,
 * response categories, interactive activities, a control limit, public profile defaults and
 * rotation sensor steps. Every class here is static and holds only constants, and the language
 * compiles const values into the code of callers that use them.
 */
namespace SELDELOR.Abby.Shared
{
    public static class KioskTypeId {
        public const short Abby = 1;
    }

    public static class MediaPathTypeId{
        public const short Music = 1;
        public const short RadioShows = 2;
        public const short ImagesGeneral = 3;
        public const short ImagesPersonal = 4;
        public const short TVShows = 5;
        public const short HomeMovies = 6;
        public const short MatchingGameShapes = 7;
        public const short MatchingGameSounds = 8;
        public const short Ambient = 9;
        public const short Cats = 10;
        public const short Nature = 11;
        public const short Sports = 12;
        public const short Machinery = 13;
        public const short Animals = 14;
        public const short Cute = 15;
    }

    public static class MediaPathTypeCategoryDesc {
        public const string Audio = "Audio";
        public const string Image = "Image";
        public const string Video = "Video";
    }

    /// <summary>
    /// Audio is 1 and Image is 2 here, the reverse of ResponseTypeCategoryId, so an id from one
    /// class cannot stand in for the other.
    /// </summary>
    public static class MediaPathTypeCategoryId {
        public const short Audio = 1;
        public const short Image = 2;
        public const short Video = 3;
    }

    public static class ResponseTypeCategoryId {
        public const short Image = 1;
        public const short Audio = 2;
        public const short Video = 3;
        public const short InteractiveActivity = 4;
        public const short System = 5;
    }

    public static class InteractiveActivityTypeId {
        public const short MatchingGame = 1;
        public const short PaintingActivity = 2;
        public const short BalloonPoppingGame = 3;
    }

    public static class KioskConfig {
        public const short MaxControls = 13;
    }

    /// <summary>
    /// Id 0 and the Name and Description constants, with Alt and System variants, describe the
    /// community profile.
    /// </summary>
    public static class PublicProfileSource {
        public const int Id = 0;
        public const string Name = "Community";
        public const string NameAlt = "Kiosk";
        public const string DescriptionAlt = "Kiosk Profile";
        public const string Description = "Community Playlist";
        public const string DescriptionSystem = "System Playlist";
        public const byte GameDifficultyLevel = 1;
        public const int LanguageId = 1;
    }

    /// <summary>
    /// Steps 0 to 3 rise by 200, from 200 to 800, but StepMax is 999 rather than 1000.
    /// </summary>
    public enum RotationSensorStep : int {
        Step0 = 200,
        Step1 = 400,
        Step2 = 600,
        Step3 = 800,
        StepMax = 999
    }
}
