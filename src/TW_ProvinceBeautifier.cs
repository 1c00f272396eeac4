using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.IO;
using System;
using System.Linq;

public class TW_ProvinceBeautifier
{

    public static List<ProvinceRowData> rowDataList = new List<ProvinceRowData>();
    public static List<Province> outProvinceData = new List<Province>();
    /// <summary>
    /// Incremented before use, so the first id is 1 and never equals the -1 that marks "no parent".
    /// </summary>
    private static int id = 0;

    /// <summary>
    /// Reads four hex digits at a time, one UTF-16 character per group. Leftover characters beyond
    /// a multiple of four are dropped, and a group that is not hex throws a FormatException.
    /// </summary>
    private static string UnicodeToString(string srcText)
    {
        string dst = "";
        string src = srcText;
        int len = srcText.Length ;
        len = len / 4;
        for (int i = 0; i <= len - 1; i++)
        {
            string str = "";
            str = src.Substring(0, 4).Substring(0);
            src = src.Substring(4);
            byte[] bytes = new byte[2];
            // Encoding.Unicode is little-endian, so the first two hex digits go into bytes[1]. For
            // example, "4e00" gives bytes {0x00, 0x4E}, which is character U+4E00.
            bytes[1] = byte.Parse(int.Parse(str.Substring(0, 2), System.Globalization.NumberStyles.HexNumber).ToString());
            bytes[0] = byte.Parse(int.Parse(str.Substring(2, 2), System.Globalization.NumberStyles.HexNumber).ToString());
            dst += Encoding.Unicode.GetString(bytes);

        }
        return dst;
    }

    private static void load()
    {
        StreamReader sr = File.OpenText("Assets/TW_ProvinceUnicode.txt");
        string input;
        while ((input = sr.ReadLine()) != null)
        {
            string[] items = new string[3];
            // As in the CN loader, the first line without exactly three comma-separated fields
            // ends loading, and the rows read before it are kept.
            items = input.Split(',');
            if ( items.Length != 3 )
            {
                UnityEngine.Debug.LogWarning("data Err: " + input);
                return;
            }
            ProvinceRowData data = new ProvinceRowData();
            for ( int i = 0 ; i < 3 ; i++ )
            {
                string item = UnicodeToString(items[i].Replace("\\u", ""));
                data.items[i] = item;
                // Columns are decoded in order 0, 1, 2, so items[0] is already decoded text when
                // column 1 uses it. For example, province "AB" and city "ABC" leave the city as
                // "C".
                if (i == 1)
                {
                    item = item.Replace(data.items[0], ""); // fix for 一aaa
                }
                data.items[i] = item;
            }
            rowDataList.Add(data);
        }
    }

    private static void save()
    {

        string path = Application.dataPath + "/TW_province.txt";
        List<Province> collection = outProvinceData;
        using (StreamWriter outputFile = new StreamWriter(path, false))
        {
            foreach (Province item in collection)
            {
                string output = string.Format("{0}\t{1}\t{2}", item.name ,item.id, item.parentId);
                outputFile.WriteLine(output);

            }
        }
    }

    private static int generateId()
    {
        id++;
        return id;
    }

    /// <summary>
    /// Column 0 passes -1 as parentIdx and so gets parent -1. Deeper columns take the id of the
    /// record that matches the row's name chain one column up, or -1 when there is none.
    /// </summary>
    private static Province createProvince(string name, ProvinceRowData data, int parentIdx)
    {
        
        int genId = generateId();
        Province parent = parentIdx >= 0 ? findByName(data, parentIdx) : null;
        int parentId = parent == null ?  -1 : parent.id;
        return new Province(genId, name, parentId);
    }


    /// <summary>
    /// Because findByName already filters with compare, the compare call here only tests whether a
    /// match was found. Each distinct name chain at this column therefore gets one record, created
    /// from its first row.
    /// </summary>
    private static void parseColumn(int columnIdx)
    {
        for ( int i = 0 ; i < rowDataList.Count ; i++)
        {
            ProvinceRowData data = rowDataList[i];
            string item = data.items[columnIdx];

            Province province = findByName(data, columnIdx);
            if (!compare(data, columnIdx , province))
            {
                outProvinceData.Add(createProvince(item, data, columnIdx - 1) );
            }
        }
    }

    /// <summary>
    /// A parent id of -1 matches no record and returns null, which compare reads as "top level". If
    /// more than one record matches, the error is logged and null is returned.
    /// </summary>
    private static Province findById(int id)
    {
        List<Province> list = Enumerable.Where(outProvinceData, (province) => province.id == id).ToList();
        if ( list.Count > 1 )
        {
            UnityEngine.Debug.LogError("In TW Province Data beautify findById err");
            return null;
        }
        if ( list.Count == 0 )
        {
            return null;
        }
        return list[0];
    }

    // The row's item at idx whose parents are the row's items before it (a name alone may stand under several parents).
    private static Province findByName(ProvinceRowData data, int idx)
    {
        // Returns the first match in the order the records were added.
        List<Province> list = Enumerable.Where(outProvinceData, (province)=> compare(data, idx, province)).ToList();
        if (list.Count == 0)
        {
            return null;
        }
        return list[0];
    }


    //省	市/縣	區
    private static bool compare(ProvinceRowData data , int mainIdx, Province target )
    {

        // The row's name at mainIdx must equal target.name. Then target's parent must match the
        // name one column to the left, and so on. At column 0 the record must have no parent. For
        // example, row (P, C, D) at index 2 matches D only if D's parent is named C and C's parent
        // is a top-level P.
        if (target != null)
        {
            string item = data.items[mainIdx];
            if (item.Equals(target.name))
            {
                //继续往上查  直到0
                int nextIdx = mainIdx - 1;
                Province nextTarget = findById(target.parentId);
                if (nextIdx == -1 && nextTarget == null)
                {
                    return true;
                }
                // If there is a name to the left but the parent record is missing, the recursive
                // call gets null and returns false.
                if (nextIdx >= 0)
                {
                    return compare(data, mainIdx - 1, nextTarget);
                }
            }
        }

        return false;
    }

    public static void beautify()
    {
        UnityEngine.Debug.Log("beautify start");
        load();
        // The order matters: pass 1 finds its parents among the records made in pass 0, and pass 2
        // finds its parents among those made in pass 1.
        parseColumn(0);
        parseColumn(1);
        parseColumn(2);
        UnityEngine.Debug.Log("beautify end");
        save();
    }
}
