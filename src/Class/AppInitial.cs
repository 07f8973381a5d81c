/*
 * Defines an empty public class whose constructor performs no work.
 */
using System.Windows;
using FoneSign.Class;



namespace FoneSign.Class
{
    public class AppInitial
    {
        

        public AppInitial()
        {
            
        }
    }
}
