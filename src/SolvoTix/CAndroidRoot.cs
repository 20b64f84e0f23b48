/*
 * Exposes five static boolean checks, each of which creates a handle to the same Android Java
 * class and calls one parameterless static method on it by a one-letter name, returning the bool
 * it gives back; IsDeviceRooted is the one CHacker calls.
 */
using UnityEngine;

namespace SolvoTix
{
    public class CAndroidRoot
    {
        public static bool IsDeviceRooted()
        {
            // A fresh class handle is made on every call and nothing is cached between checks, so
            // repeated calls repeat the Java lookup.
            AndroidJavaClass jsonParserPlugin = new AndroidJavaClass( "com.aldagames.c.d" );
            return jsonParserPlugin.CallStatic<bool>( "e" );
        }

        /// <summary>
        /// The numbered checks call different static methods of the same class and return each
        /// result unchanged.
        /// </summary>
        public static bool CheckRootMethod1()
        {
            AndroidJavaClass jsonParserPlugin = new AndroidJavaClass( "com.aldagames.c.d" );
            return jsonParserPlugin.CallStatic<bool>( "a" );
        }

        public static bool CheckRootMethod2()
        {
            AndroidJavaClass jsonParserPlugin = new AndroidJavaClass( "com.aldagames.c.d" );
            return jsonParserPlugin.CallStatic<bool>( "b" );
        }

        public static bool CheckRootMethod3()
        {
            AndroidJavaClass jsonParserPlugin = new AndroidJavaClass( "com.aldagames.c.d" );
            return jsonParserPlugin.CallStatic<bool>( "c" );
        }

        public static bool CheckRootMethod4()
        {
            AndroidJavaClass jsonParserPlugin = new AndroidJavaClass( "com.aldagames.c.d" );
            return jsonParserPlugin.CallStatic<bool>( "d" );
        }
    }
}
