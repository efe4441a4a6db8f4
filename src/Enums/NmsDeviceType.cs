/*
 * Maps each device type to a readable label through a Description attribute, and reads that label
 * back by reflection. GetDescription finds the enum member whose name matches the value and
 * returns its description. It returns the plain name when the member has no attribute or does not
 * exist.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace NetworkDeviceLibrary.Enums
{
    public enum NmsDeviceType
    {
        [Description("---")]
        Default = 0,
        [Description("NVIP 4000")]
        NVIP4000 = 1,
        [Description("NVIP 6000")]
        NVIP6000 = 2,
        [Description("NVIP 8000")]
        NVIP8000 = 3,
        [Description("NVR 4000")]
        NVR4000 = 4,
        [Description("NVR 6000")]
        NVR6000 = 5,
        [Description("NHDR")]
        NHDR = 6,
        [Description("Onvif")]
        ONVIF = 7,
        [Description("KS 2000")]
        KS2000IP = 8,
        [Description("KS 3000")]
        KS3000IP = 9,
        [Description("NHDR-4000 (beta)")]
        NHDR_4000_beta = 10,
        [Description("NVR-4000 (beta)")]        
        NVR_4000_beta = 11

    }

    public static class EnumExtensions
    {
        /// <summary>
        /// Extension method to get description attribute values.
        /// </summary>
        public static string GetDescription<T>(this T enumerationValue) where T : struct
        {
            Type type = enumerationValue.GetType();

            // The struct constraint still admits types such as int, so the enum check has to be
            // done at run time.
            if (!type.IsEnum)
            {
                throw new ArgumentException("enumerationValue must be of Enum type", "enumerationValue");
            }

            // A value with no named member, e.g. (NmsDeviceType)99, has ToString "99", matches no
            // member here and is returned as "99" by the final return.
            MemberInfo[] memberInfo = type.GetMember(enumerationValue.ToString());

            if (memberInfo.Length > 0)
            {
                object[] attributes = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes.Length > 0)
                {
                    return ((DescriptionAttribute)attributes[0]).Description;
                }
            }

            return enumerationValue.ToString();
        }
    }
}
