/*
 * Holds one game server's list entry: an id, a display name, a state code from the constants
 * below, and a "host:port" address. Setting the address also stores it split into a parsed
 * IPAddress and a port, so callers can connect using getIP and getPort.
 */
using System.Net;

public class GameServerPojo {
    // 服务已开启并可进入
    public const byte STATE_FREE = 0;
    // 流畅
    public const byte STATE_SMOOTH = 1;
    // 繁忙
    public const byte STATE_BUSY = 2;
    // 维护关闭
    public const byte STATE_CLOSE = 3;

    private short serverId;
    private string name;
    private byte state;
    private string ipAddress;
    private IPAddress ip;
    private int port;

    public GameServerPojo() {
    }

    public short getServerId() {
        return serverId;
    }

    public void setServerId(short serverId) {
        this.serverId = serverId;
    }

    public string getName() {
        return name;
    }

    public void setName(string name) {
        this.name = name;
    }

    public byte getState() {
        return state;
    }

    public void setState(byte state) {
        this.state = state;
    }

    public string getIpAddress() {
        return ipAddress;
    }

    public void setIpAddress(string ipAddress) {
        this.ipAddress = ipAddress;

        ip = IPAddress.Parse(ipAddress.Split(':')[0]);
        port = int.Parse(ipAddress.Split(':')[1]);
    }

    public IPAddress getIP() {
        return ip;
    }

    public int getPort() {
        return port;
    }

    public string toString() {
        return "<name>:" + name + " <address>:" + ipAddress + " <state>:" + state;
    }
}
