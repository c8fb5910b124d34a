SELECT bld.parent_id unit_id, bld.parent_id_type unit_id_type, bld.description, bld.created, bld.removed
FROM wip.t_build bld
WHERE bld.part_id = ':unitId'
ORDER BY bld.created
