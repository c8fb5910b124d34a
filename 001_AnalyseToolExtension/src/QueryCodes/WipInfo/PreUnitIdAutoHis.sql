SELECT wip.pre_unit_id
FROM (SELECT live.pre_unit_id, live.updated FROM wip.t_wip live WHERE live.unit_id = ':unitId'
      UNION ALL
      SELECT his.pre_unit_id, his.updated FROM wip.t_wip_his his WHERE his.unit_id = ':unitId') wip
ORDER BY wip.updated DESC
FETCH FIRST 1 ROWS ONLY
