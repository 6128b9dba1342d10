/*
 * On start, loads the test table and logs its records, then finds the types in the executing
 * assembly derived from DbfRecord and logs the subclasses that AssemblyExtension reports.
 */
using System;
using System.Linq;
using UnityEngine;


public class TestDbf : MonoBehaviour 
{
	Dbf<TestXMLDbf> test;

	void Start () 
	{	
		test = Dbf<TestXMLDbf>.Load("test", null);

		Debug.Log ("test::" + test.GetRecords().ToText());

		var assemblyTypes = System.Reflection.Assembly.GetExecutingAssembly().GetTypes();
		
		// IsSubclassOf leaves out DbfRecord itself but keeps indirect descendants.
		var types = assemblyTypes.Cast<Type>()
			.Where(type => type.IsSubclassOf(typeof(DbfRecord)))
				.ToArray();

		Debug.Log (AssemblyExtension.GetAllSubClasses<DbfRecord>().ToText());
	}
}
