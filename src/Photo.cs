using SQLite;
using Drevo.Contracts;

namespace Drevo
{
	public class Photo : PhotoEntityBase
	{
		public Photo()
		{

		}
        public string Filename { get; set; }
        public string Description { get; set; }
        public string Path { get; set; }
        public string PathCrop { get; set; }
    }
}
