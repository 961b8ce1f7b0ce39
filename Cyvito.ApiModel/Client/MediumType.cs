/*
 * MediumType serves two roles. It holds int constants that name medium types, and it is a Json.NET
 * target describing one medium type (id, name, number and series masks, pictures, view type).
 * nfcSupportedMediums lists 8 of those constants: CYVITO, EMV, TROYKA, STRELKA, PODOROZHNIK,
 * IVOLGA, ZKORONA and BRELOK. APPLEPAY (17) and TOUCH (21) are left out, so
 * nfcSupportedMediums.Contains(21) is false. The list is static readonly, which stops the field
 * being reassigned, but Add or Remove on it still change the one shared list for every caller.
 */
namespace Cyvito.ApiModel.Client
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    using Newtonsoft.Json;

    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global", Justification = "Reviewed.")]
    [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Reviewed.")]
    [SuppressMessage("ReSharper", "FieldCanBeMadeReadOnly.Global", Justification = "Reviewed.")]
    public class MediumType
    {
        /// <summary>
        /// Cyvito: аккаунт
        /// </summary>
        public const int MEDIUM_CYVITO = 1;

        /// <summary>
        /// Банковская карта
        /// </summary>
        public const int MEDIUM_EMV = 2;

        public const int MEDIUM_TROYKA = 3;

        public const int MEDIUM_STRELKA = 4;

        /// <summary>
        /// Подорожник
        /// </summary>
        public const int MEDIUM_PODOROZHNIK = 5;

        /// <summary>
        /// Payment:  apple pay
        /// </summary>
        public const int MEDIUM_APPLEPAY = 17;

        /// <summary>
        /// iVolga
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming", Justification = "Many places.")]
        public const int MEDIUM_IVOLGA = 20;

        /// <summary>
        /// Многопроездной билет Тач
        /// </summary>
        public const int MEDIUM_TOUCH = 21;

        public const int MEDIUM_ZKORONA = 110;

        public const int MEDIUM_BRELOK = 998;

        /// <summary>
        /// NOT_SUPPORT is -1, below every other code here, so it cannot clash with any of them.
        /// </summary>
        public const int NOT_SUPPORT = -1;

        /// <summary>
        /// Типы носителей, поддерживаюших NFC.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming", Justification = "Many places.")]
        public static readonly List<int> nfcSupportedMediums = new List<int>
        {
            MEDIUM_CYVITO,
            MEDIUM_EMV,
            MEDIUM_TROYKA,
            MEDIUM_STRELKA,
            MEDIUM_PODOROZHNIK,
            MEDIUM_IVOLGA,
            MEDIUM_ZKORONA,
            MEDIUM_BRELOK
        };

        /// <summary>
        /// Id is read from medium_type in snake_case, unlike the camelCase mediumType key that
        /// Medium uses.
        /// </summary>
        [JsonProperty(PropertyName = "medium_type")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Mask and MaskSeries hold the number and series masks as strings. No matching against
        /// them is done in this class.
        /// </summary>
        [JsonProperty(PropertyName = "medium_n_mask")]
        public string Mask { get; set; }

        /// <summary>
        /// Не используется на iOS.
        /// </summary>
        [System.Obsolete]
        [JsonProperty(PropertyName = "expire_type")]
        public ExpireType ExpireType { get; set; }

        [JsonProperty(PropertyName = "picture")]
        public string Picture { get; set; }

        [JsonProperty(PropertyName = "picture_ext")]
        public string PictureExt { get; set; }

        [JsonProperty(PropertyName = "view_type")]
        public ViewType ViewType { get; set; }

        [JsonProperty(PropertyName = "medium_s_mask")]
        public string MaskSeries { get; set; }

        /// <summary>
        /// UseCheckCode is an int, so a missing key reads as 0.
        /// </summary>
        [JsonProperty(PropertyName = "useCheckCode")]
        public int UseCheckCode { get; set; }
    }
}
