/*
 * The binding-value container of the LED views (rev, flag, display and backlight buttons): the
 * same keyed container and XML transfer as PCControlBindingValueContainer, its values read
 * through their LED-specific members where the caller needs them.
 */
using System.Collections.Generic;

namespace GameControlService.Features
{
    public class PCLedControlBindingValueContainer : PCControlBindingValueContainer
    {
        public PCLedControlBindingValueContainer()
        {
        }

        public PCLedControlBindingValueContainer(string XmlParentName) : base(XmlParentName)
        {
        }

        public override object Clone()
        {
            PCLedControlBindingValueContainer NewObj = new PCLedControlBindingValueContainer
            {
                XmlParentNode = XmlParentNode
            };

            foreach (KeyValuePair<string, ControlBindingValue> item in this)
            {
                NewObj.TryAdd(item.Key, (ControlBindingValue)item.Value.Clone());
            }

            return NewObj;
        }
    }
}
