SELECT wip.order_info, wip.unit_id, wip.id_type, wip.updated, wip.equipment, wip.station, wip.desc_short,
       wip.checkin, wip.fail, wip.yield, wip.loss, wip.lock_id, wip.lock_comment, wip.material,
       wip.subset_id, wip.process, wip.is_history,
       job.terminate_at order_term, job.lock_descript order_lock_desc
FROM (SELECT live.*, 'false' is_history FROM wip.t_wip live WHERE live.unit_id = ':unitId'
      UNION ALL
      SELECT his.*, 'true' is_history FROM wip.t_wip_his his WHERE his.unit_id = ':unitId') wip
LEFT JOIN job.t_job job ON job.job_id = wip.order_info
ORDER BY wip.updated DESC
