// Stand-in for Apple's CoreBluetooth (Xamarin/.NET iOS binding): the Bluetooth manager state.
namespace CoreBluetooth;

public enum CBManagerState : long { Unknown, Resetting, Unsupported, Unauthorized, PoweredOff, PoweredOn }
