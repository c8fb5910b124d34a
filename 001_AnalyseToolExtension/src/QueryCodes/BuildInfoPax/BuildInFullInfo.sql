SELECT bld.part_id unit_id, bld.part_id_type unit_id_type, bld.description, bld.created, bld.removed
FROM wip.t_build bld
WHERE bld.parent_id = ':unitId'
ORDER BY bld.created
