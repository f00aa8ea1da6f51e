/*
 * Holds app-wide shared values: one global EventDispatcher used by scenes, fixed identifiers, ad
 * flags, the Android platform API and two string builders.
 */
namespace Core
{
    public static class Reg
    {
    	public static readonly Core.Events.EventDispatcher EventDispatcher = new Core.Events.EventDispatcher();

    	public const string AppId = "YOUR_APP_ID"; 

    	public const string Domain = "http://api.puzzle-game.example";
    	public const string PackageName = "com.example.puzzlegame"; 
    	public const string LicenceId = "YOUR_LICENCE_ID";
    	public static bool IsNOAdFree = false;
        public static bool isShowFreeCoinsDialog = false;  
        /// <summary>
        /// Returns false in every case.
        /// </summary>
        public static bool IsNoAd
        {
            get
            {
                return false;
            }
        }
		public static readonly IPlatformAPI PlatformAPI = new AndroidAPI();

        public static string GetJavaClassName(string className) 
        {
            // Joins the package name and the class name with a dot, e.g. "Foo" gives PackageName +
            // ".Foo".
            return string.Format("{0}.{1}", PackageName, className);
        }

        public static string GetUrl(string path)
        {
            // Plain concatenation with no separator, so path must supply its own leading slash.
            return Domain + path;
        }
    }
}
