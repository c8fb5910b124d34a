/*
 * Takes exactly one argument, the unit id, and fetches everything ComplexQuery.GetUnitInfo gathers
 * for it. It prints the unit's header lines, then one line for each WIP row, each EVA run with its
 * failed steps, each build relation and each analysis record. The exit code is 0 after printing
 * and 1 on a wrong argument count.
 */
using System;
using AnalyseToolExtension.Query;

// Looks a unit up through ComplexQuery.GetUnitInfo and prints what came back, one line each.
if (args.Length != 1)
{
    Console.WriteLine("Usage: dotnet run --project 001_AnalyseToolExtension/example -- UNITID");
    return 1;
}

var unit = await new ComplexQuery().GetUnitInfo(args[0]);

Console.WriteLine($"Unit {unit.UnitId}: {unit.WipMama}, id type {unit.UnitIdType}, order {unit.Order}");
Console.WriteLine($"Material {unit.Material}: {unit.Description}");
Console.WriteLine($"Carrier {unit.CarrierId}, previous id {unit.PreUnitId}, next id {unit.NextUnitId}");
foreach (var wip in unit.WipInfo)
    Console.WriteLine($"WIP {wip.Updated:yyyy-MM-dd HH:mm} {wip.Equipment} {wip.StationDescription}: {wip.Result}{(wip.IsArchived ? " (archived)" : "")}");
foreach (var eva in unit.EvaInfo)
{
    Console.WriteLine($"EVA {eva.DateTime:yyyy-MM-dd HH:mm} {eva.TestPlanName} at {eva.Station}: {eva.Result}");
    // FailRuns can be null, so it is replaced by an empty list, and a run with no failed steps
    // prints nothing below its line.
    foreach (var step in eva.FailRuns ?? new())
        Console.WriteLine($"  failed step {step.Id} {step.Description}: {step.Value} outside {step.MinValue}..{step.MaxValue}");
}
foreach (var build in unit.BuildInfos)
    Console.WriteLine($"{(build.IsPart ? "Part" : "Built into")} {build.UnitId} ({build.UnitIdType}) {build.Description} x{build.StackCount}");
foreach (var analysis in unit.ProductAnalyzeInfo)
    Console.WriteLine($"Analysis {analysis.Created:yyyy-MM-dd HH:mm} by {analysis.Operator}: {analysis.Comment}");
return 0;
