/*
 * Declares an internal delegate type that maps an object to an int.
 */
namespace com.daltenor.artes.ihap.util;

internal delegate int IdentityHashCodeProviderDelegate(object obj);
