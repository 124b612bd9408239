namespace SyraZo.Common
{
    /// <summary>
    /// The operators CommonRepository understands; the names after LikeMatch are the same values under the
    /// names the controllers use.
    /// </summary>
    public enum ConditionType
    {
        EqualTo,
        GreaterEqualThan,
        GreaterThan,
        LessEqualThan,
        LessThan,
        NullValue,
        EmptyString,
        NullOrEmpty,
        NotNullValue,
        Between,
        In,
        LikeMatch,

        Eq = EqualTo,
        Equal = EqualTo,
        Equals = EqualTo,
        GreaterEqual = GreaterEqualThan,
        GreaterThanOrEquals = GreaterEqualThan,
        LessEqual = LessEqualThan,
        LessThanOrEquals = LessEqualThan,
        InList = In,
        ISNULL = NullValue,
        IsEmpty = NullOrEmpty,
        Contains = LikeMatch
    }
}
