/*
 * Starts a public counter at zero and an empty list of long time values.
 */
using System.Collections.Generic;

public class NetWorkInfo {
    public int count;
    public List<long> time;

    public NetWorkInfo(){
        count = 0;
        time = new List<long>();
    }
}
