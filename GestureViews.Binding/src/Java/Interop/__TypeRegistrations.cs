/*
 * Registers empty package and converter lists with the Android type manager, and resolves Java
 * type names to managed types through a mapping table.
 */
using System;
using Android.Runtime;

namespace Java.Interop {
	class __TypeRegistrations {

		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages (new string[]{ }, new Converter<string, Type>[]{  });
		}

		static Type Lookup (string[] mappings, string javaType)
		{
			var type = TypeManager.LookupTypeMapping (mappings, javaType);
			// With no mapping for the Java name, null is returned without calling Type.GetType.
			if (type == null) {
				return null;
			}
			return Type.GetType (type);
		}
	}
}
