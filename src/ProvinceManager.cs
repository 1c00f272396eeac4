/*
 * Loads province rows from the "province" text resource into a shared static list, then answers
 * lookups by parent id, id and name by filtering that list with LINQ. read must run before any
 * lookup, and each call to it appends to the same list. A parent id of -1 marks a head province.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;

public class ProvinceManager : MonoBehaviour
{
	public static List<Province> provinceList = new List<Province>();

	/// <summary>
	/// Each line must hold three tab-separated fields. The second and third are parsed with
	/// int.Parse, which throws on non-numeric text. The first line with another field count logs a
	/// warning and ends reading, and rows added before it stay in the list.
	/// </summary>
	public static void read()
	{
		var file = new StringReader((Resources.Load("province") as TextAsset).text);
		string line;
		while ((line = file.ReadLine()) != null) {
			var portion = line.Split('\t');
			if (portion.Length != 3) {
				Debug.LogWarning("data Err: " + line);
				return;
			}

			provinceList.Add(new Province(int.Parse(portion[1]), portion[0], int.Parse(portion[2])));
		}

		file.Close();
	}

	public static List<Province> getAllHeadProvince()
	{
		return findByParentId(-1);
	}
	public static List<Province> getAllSubProvince(int provinceId)
	{
		return findByParentId(provinceId);
	}

	/// <summary>
	/// A missing id and an id held by several provinces both give null, so only an exact single
	/// match is returned.
	/// </summary>
	public static Province getProvinceDataById(int id)
	{
		var specifiedProvinceList = findById(id);
		if (specifiedProvinceList.Count != 1) return null;

		return specifiedProvinceList[0];
	}

	/// <summary>
	/// Same rule as the id lookup: null unless exactly one province has this name.
	/// </summary>
	public static Province getProvinceDataByName(string name)
	{
		var specifiedProvinceList = findByName(name);
		if (specifiedProvinceList.Count != 1) return null;

		return specifiedProvinceList[0];
	}

	private static List<Province> findByParentId(int parentId)
	{
		return Util.toList(from province in provinceList
			               where parentId == province.parentId
			               select province);
	}

	private static List<Province> findById(int id)
	{
		return Util.toList(from province in provinceList
			               where id == province.id
			               select province);
	}

	private static List<Province> findByName(string name)
	{
		return Util.toList(from province in provinceList
			               where name == province.name
			               select province);
	}
}
