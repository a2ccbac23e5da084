/*
 * Turns a packed unsigned integer into a hyphen-separated model code string that starts with
 * "GN-D". Fields are read from the least significant bits upward, each mapped to a private enum
 * whose Description attribute supplies the code letter. The order of calls in
 * ConvertUIntToModelCode defines the bit layout, so reordering them changes how every code is
 * read.
 */
using System;
using System.ComponentModel;
using System.Text;
using Newtonsoft.Json;
using ServiceStack;

namespace Galvinia.TraceNetCloud.SettingReceiver.Processors.Settings;

static class UnsignedIntExtensions {
    internal static string ToGenesisDuoModelCode(this uint modelCode) => ConvertUIntToModelCode(modelCode);

    private enum RelayType : byte {
        [Description("0")]
        None = 0b00, 

        [Description("L")]
        Limiter = 0b01,

        [Description("S")]
        SSR = 0b10, 

        [Description("M")]
        Mechanical = 0b11, 
    }

    private enum Display : byte {
        [Description("0")]
        None = 0b00, 
        
        [Description("M")]
        Monochrome = 0b01,

        [Description("T")]
        Touch = 0b11, 
    }

    private enum Monitoring : byte {
        [Description("0")]
        None = 0b00, 
        
        [Description("C")]
        Current = 0b11,
    }

    private enum Approval : byte {
        [Description("0")]
        Class1Div2 = 0b0000, 

        [Description("Z")]
        Class1Div2Zone2 = 0b0011, 
    }

    private enum LEDRing : byte {
        [Description("NR")]
        None = 0b00, 
        
        [Description("")]
        Limiter = 0b01, 
    }

    /// <summary>
    /// Masks off the lowest shift bits, then shifts them out so the next call sees the following
    /// field; shift 2 gives mask 3 and shift 4 gives mask 15. An empty description appends nothing,
    /// not even the hyphen.
    /// </summary>
    private static void ExtractEnumValueAndShift<T>(ref uint encodedValue, StringBuilder modelCodeBuilder, int shift = 0b10) where T : Enum
    {
        int mask = (1 << shift) - 1;

        // Step 1: Extract enum value
        var val = (byte) (encodedValue & mask);
        encodedValue >>= shift;

        // Step 2: Get the enum value
        var enumValue = ((T)Enum.ToObject(typeof(T), val)).ToDescription();

        // Step 3: Append to StringBuilder if it's not empty
        if (!string.IsNullOrEmpty(enumValue))
        {
            modelCodeBuilder.Append($"-{enumValue}");
        }
    }

    /// <summary>
    /// Consumes 14 bits in this order: two relay fields, display and monitoring at 2 bits each,
    /// approval at 4 bits, then LED ring at 2 bits; any higher bits are ignored. Example: 0 gives
    /// "GN-D-0-0-0-0-0-NR". 5081 (binary 01 0011 11 01 10 01) gives "GN-D-L-S-M-C-Z", because LED
    /// ring value 1 has an empty description.
    /// </summary>
    private static string ConvertUIntToModelCode(uint encodedModelCode)
    {
        var modelCodeBuilder = new StringBuilder("GN-D");

        // Process RelayType
        ExtractEnumValueAndShift<RelayType>(ref encodedModelCode, modelCodeBuilder, 2);
        
        // Process RelayType
        ExtractEnumValueAndShift<RelayType>(ref encodedModelCode, modelCodeBuilder, 2);

        // Process Display
        ExtractEnumValueAndShift<Display>(ref encodedModelCode, modelCodeBuilder, 2);

        // Process Monitoring
        ExtractEnumValueAndShift<Monitoring>(ref encodedModelCode, modelCodeBuilder, 2);

        // Process Approval
        ExtractEnumValueAndShift<Approval>(ref encodedModelCode, modelCodeBuilder, 4);

        // Process LEDRing
        ExtractEnumValueAndShift<LEDRing>(ref encodedModelCode, modelCodeBuilder, 2);

        return modelCodeBuilder.ToString();
    }
}
