/*
 * Entity class holding a slider's HTML text and its plain text under a Guid key.
 */
using System;
using System.Data.Entity;

namespace NORDEVIK
{
    public partial class JALSAVEL_ShopSlider
    {
        public System.Guid ID { get; set; }
        public string HTMLSliderText { get; set; }
        public string SliderText { get; set; }

    }
}
