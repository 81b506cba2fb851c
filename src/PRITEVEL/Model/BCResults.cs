/*
 * Holds one battery test result as public fields, filled by position from two untyped lists. A
 * caller adds raw values to debugProperties and testVariables in a fixed order, then calls
 * updateProperties and updateTestVariables to copy each slot into its named field. Until then most
 * int and double fields hold -99999, most strings are empty, and several test-variable strings
 * start as null. Position is the only link between list and field, so inserting or reordering an
 * entry shifts every later field.
 */
using System;
using System.Collections;
using System.Management;

namespace PRITEVEL
{
    class BCResults
    {
        public string testDate = "";
        public string deviceName = "";
        public int devicesSupported = -99999;
        public int deviceCount = -99999;
        public int deviceInstance = -99999;
        public int testResultCode = -99999;
        public string testDuration = "";
        /// <summary>
        /// Raw values in the order that updateProperties reads them; slots 0 to 16 are used.
        /// </summary>
        public System.Collections.ArrayList debugProperties = new System.Collections.ArrayList();

        public string designCapacity = "";
        public string fullChargeCapacity = "";
        public string remainingCapacity = "";
        public string maxError = "";
        public int cycleCount = -99999;
        public string temperature = "";
        public string voltage = "";
        public int current = -99999;
        public string designVoltage = "";
        public int batteryStatus = -99999;
        public string cellVoltage1 = "";
        public string cellVoltage2 = "";
        public string cellVoltage3 = "";
        public string cellVoltage4 = "";
        public string serialNumber = "";
        public string manufacturerName = "";
        public string batteryCTNumber = "";

        /// <summary>
        /// Requires at least 17 entries, or ArgumentOutOfRangeException is thrown. String slots are
        /// cast directly, so a non-string value throws InvalidCastException while null gives null.
        /// Numeric slots go through Convert.ToInt32, where null gives 0 and a non-numeric string
        /// throws FormatException.
        /// </summary>
        public void updateProperties()
        {
            designCapacity   = (string)debugProperties[0];
            fullChargeCapacity= (string)debugProperties[1];
            remainingCapacity =(string)debugProperties[2];
            maxError= (string)debugProperties[3];
            cycleCount= Convert.ToInt32(debugProperties[4]);
            temperature= (string)debugProperties[5];
            voltage= (string)debugProperties[6];
            current= Convert.ToInt32(debugProperties[7]);
            // Reinterprets an unsigned 16-bit reading as signed two's complement: 65535 becomes -1
            // and 65000 becomes -536, while 32767 and below stay unchanged.
            if (current > 32767)
                current -= 65536;
            designVoltage = (string)debugProperties[8];
            batteryStatus = Convert.ToInt32(debugProperties[9]);
            cellVoltage1= (string)debugProperties[10];
            cellVoltage2= (string)debugProperties[11];
            cellVoltage3= (string)debugProperties[12];
            cellVoltage4= (string)debugProperties[13];
            serialNumber= (string)debugProperties[14];
            manufacturerName= (string)debugProperties[15];
            batteryCTNumber= (string)debugProperties[16];
        }

        public System.Collections.ArrayList testVariables = new System.Collections.ArrayList();

        public int batteryNumber = -99999;
        public int warrantyType = -99999;
        public int calibration = -99999;
        public int systemBatterySupport = -99999;
        public int batteryCount = -99999;
        public string chargeControl;
        public string acPowerOn;
        public string tempCharge;
        public string chargeTest;
        public double chargeCapacity = -99999;
        public string tempAlarm;
        public string deepdischarge;
        public string fullcharge;
        public string fullchargestatus;
        public string ACAdapterOK;
        public string BatteryCharge;
        public int DesignCycleCount = -99999;
        public string AdaptiveOptimizer = string.Empty;

        public void updateTestVariables()
        {
            batteryNumber           = Convert.ToInt32(testVariables[0]);
            warrantyType            = Convert.ToInt32(testVariables[1]);
            calibration             = Convert.ToInt32(testVariables[2]);
            systemBatterySupport    = Convert.ToInt32(testVariables[3]);
            batteryCount            = Convert.ToInt32(testVariables[4]);
            chargeControl           = (string)testVariables[5];
            acPowerOn               = (string)testVariables[6];
            tempCharge              = (string)testVariables[7];
            chargeTest              = (string)testVariables[8];
            chargeCapacity          = Convert.ToDouble(testVariables[9]);
            tempAlarm               = (string)testVariables[10];
            deepdischarge           = (string)testVariables[11];
            fullcharge              = (string)testVariables[12];
            fullchargestatus        = (string)testVariables[13];
            ACAdapterOK             = (string)testVariables[14];
            BatteryCharge           = (string)testVariables[15];
            DesignCycleCount        = Convert.ToInt32(testVariables[16]);
            // A null slot 18 leaves AdaptiveOptimizer at string.Empty instead of null.
            if(testVariables[18] != null)
                AdaptiveOptimizer    = (string)testVariables[18];
        }  
    }
}
