namespace FlexChart_Sample
{
    static class ApplicationConfiguration
    {
        /// <summary>
        ///  Initializes application configuration.
        /// </summary>
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
