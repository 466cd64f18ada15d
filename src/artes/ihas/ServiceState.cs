/*
 * Defines three internal service states: INACTIVE, ACTIVE and REGISTERED.
 */
namespace com.daltenor.artes.ihas;

internal enum ServiceState {
    INACTIVE,
    ACTIVE,
    REGISTERED
}
