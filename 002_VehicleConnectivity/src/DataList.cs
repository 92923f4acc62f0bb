/*
 * Holds a list of commands together with an empty results container, a current index starting at
 * zero and an update interval; the default constructor gives an empty command list and an interval
 * of zero.
 */
using System.Collections.Generic;
using VehicleConnectivity.Commands;
using VehicleConnectivity.DiagLayer;

namespace VehicleConnectivity
{
    public class DataList
    {
        public DataList()
        {
            this.Commands = new List<Command>();
            this.Results = new VehicleParameterResults();
            this.CurrentIndex = 0;
            this.UpdateTimeInterval = 0;
        }
        public DataList(List<Command> commands, int updateInterval)
        {
            // The caller's list is stored by reference, so later changes to it show up here, and a
            // null argument stays null.
            this.Commands = commands;
            this.Results = new VehicleParameterResults();
            this.CurrentIndex = 0;
            this.UpdateTimeInterval = updateInterval;
        }
        public List<Command> Commands { get; set; }
        public VehicleParameterResults Results { get; set; }
        public int CurrentIndex { get; set; }
        public int UpdateTimeInterval { get; set; }
    }
}
