/*
 * String constants naming the floor, furniture, picture, wall and window object tags, held as
 * shared static fields.
 */
namespace ElraNix
{
	public class ObjectTag 
	{
        public static string floor = "floor";
        public static string furniture = "furniture";
        public static string picture = "picture";
        public static string wall = "wall";
        public static string window = "window";
		
	}
	
}
