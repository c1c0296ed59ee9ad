/*
 * Sums item option values per option type in a dictionary. Two instances combine through + or the
 * two-argument constructor into a new instance whose values are the per-type sums. GetOptionValue
 * then reads one type, and absent types count as zero.
 */
using System.Collections.Generic;
using Script.Data.DNData;
using Script.Data.Enum;

using CodeStage.AntiCheat.ObscuredTypes;
using Script.Data.Manager;
using static Constants;

public class TotalItemOptionData
{
    /// <summary>
    /// readonly fixes only the dictionary reference; its entries still change through _addOption.
    /// </summary>
    public readonly Dictionary<ItemOptionType, int> OptionDic = new Dictionary<ItemOptionType, int>();

    public TotalItemOptionData()
    {
    }

    public TotalItemOptionData(TotalItemOptionData data1, TotalItemOptionData data2)
    {
        foreach (KeyValuePair<ItemOptionType, int> option in data1.OptionDic)
        {
            _addOption(option.Key, option.Value);
        }

        foreach (KeyValuePair<ItemOptionType, int> option in data2.OptionDic)
        {
            _addOption(option.Key, option.Value);
        }
    }

    /// <summary>
    /// NONE is dropped; any other type is added to its running total or inserted.
    /// </summary>
    protected void _addOption(ItemOptionType optionType, int value)
    {
        if (optionType == ItemOptionType.NONE)
        {
            return;
        }

        if (OptionDic.ContainsKey(optionType) == true)
        {
            OptionDic[optionType] += value;
        }
        else
        {
            OptionDic.Add(optionType, value);
        }
    }

    /// <summary>
    /// Takes the type from the grant data and, unlike the other overload, does not drop NONE.
    /// </summary>
    protected void _addOption(DNItemOptionGrantData optionGrantData, int value)
    {
        if (optionGrantData == null)
        {
            return;
        }

        ItemOptionType itemOptionType = optionGrantData.GetItemOptionType;

        if (OptionDic.ContainsKey(itemOptionType) == true)
        {
            OptionDic[itemOptionType] += value;
        }
        else
        {
            OptionDic.Add(itemOptionType, value);
        }
    }

    public int GetOptionValue(ItemOptionType optionType)
    {
        return OptionDic.ContainsKey(optionType) == false ? 0 : OptionDic[optionType];
    }

    /// <summary>
    /// Builds a new instance, e.g. {ATK_ADD: 10} + {ATK_ADD: 5, HP_ADD: 3} gives {ATK_ADD: 15,
    /// HP_ADD: 3}.
    /// </summary>
    public static TotalItemOptionData operator +(TotalItemOptionData data1, TotalItemOptionData data2)
    {
        return new TotalItemOptionData(data1, data2);
    }
}
