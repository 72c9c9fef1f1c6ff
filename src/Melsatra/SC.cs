/*
 * Static registry holding one object per type. RegisterSingleton replaces any earlier entry for
 * the same T, Resolve throws KeyNotFoundException when T was never registered, and TryResolve
 * returns false instead. Lookup uses the exact type argument, so an object registered under its
 * concrete type does not resolve under an interface.
 */
using System;
using System.Collections.Generic;

namespace Melsatra {
#pragma warning disable RECS0108 // Warns about static fields in generic types
#pragma warning disable 0649
    public static class SC {
        private static Dictionary<Type, object> singletons = new Dictionary<Type, object>();

        public static T Resolve<T>() where T: class {
            return singletons[typeof(T)] as T;
        }

        public static bool TryResolve<T>(out T res) where T: class {
            object resObj;
            bool resolved = singletons.TryGetValue(typeof(T), out resObj);
            res = resObj as T;
            return resolved;
        }

        public static void RegisterSingleton<T>(T singleton) {
            singletons[typeof(T)] = singleton;
        }
    }
}
